/*
 * Supplies the Win32 get and set parameters for tooltip animation; the base class treats a
 * disabled animation as optimal.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class AnimateToolTips : Win32PerformanceOption
    {
        private const bool OPTIMAL_ANIMATETOOLTIPS = false;

        protected override SPI GetOption => SPI.GetToolTipAnimation;
        protected override SPI SetOption => SPI.SetToolTipAnimation;
        public override bool OptimalValue => OPTIMAL_ANIMATETOOLTIPS;
    }
}
