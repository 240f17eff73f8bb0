/*
 * Supplies the Win32 get and set parameters for smooth scrolling in list boxes; smooth scrolling
 * turned off is optimal.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
	public class ListBoxSmoothScrollingOption : Win32PerformanceOption
	{
		private const bool OPTIMAL_LISTBOXSMOOTHSCROLLING = false;

		protected override SPI GetOption => SPI.GetListBoxSmoothScrolling;
		protected override SPI SetOption => SPI.SetListBoxSmoothScrolling;
		public override bool OptimalValue => OPTIMAL_LISTBOXSMOOTHSCROLLING;
	}
}
