/*
 * Supplies the Win32 get and set parameters for drop shadows under windows, with shadows disabled
 * as the optimal value.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class ShowDropShadowsUnderWindowOption : Win32PerformanceOption
    {
        private const bool OPTIMAL_SHOWDROPSHADOWS = false;

        protected override SPI GetOption => SPI.GetDropShadow;
        protected override SPI SetOption => SPI.SetDropShadow;
        public override bool OptimalValue => OPTIMAL_SHOWDROPSHADOWS;
    }
}
