/*
 * Maps fading menus out after a selection to its Win32 get and set parameters; the fade being off
 * is optimal.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
	public class FadeOutMenuAfterSelectionOption : Win32PerformanceOption
	{
		private const bool OPTIMAL_FADEOUTMENUAFTERSELECTION = false;

		protected override SPI GetOption => SPI.GetSelectionFade;
		protected override SPI SetOption => SPI.SetSelectionFade;
		public override bool OptimalValue => OPTIMAL_FADEOUTMENUAFTERSELECTION;
	}
}
