/*
 * Maps the shadow under the mouse cursor to its Win32 get and set parameters; no cursor shadow
 * counts as optimal.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
	public class ShowDropShadowsUnderMouseCursorOption : Win32PerformanceOption
	{
		private const bool OPTIMAL_SHOWDROPSHADOWUNDERMOUSECURSOR = false;

		protected override SPI GetOption => SPI.GetCursorShadow;
		protected override SPI SetOption => SPI.SetCursorShadow;
		public override bool OptimalValue => OPTIMAL_SHOWDROPSHADOWUNDERMOUSECURSOR;
	}
}
