/*
 * Maps the minimize and maximize window animation to the animation-info variant of the Win32
 * option, which reads and writes a struct; optimal means disabled.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class AnimateMinimizingAndMaximizingWindows : Win32AnimationPerformanceOption
    {
        private const bool OPTIMAL_ANIMATEMINIMIZINGMAXIMIZINGWINDOWS = false;

        protected override SPI GetOption => SPI.GetAnimation;
        protected override SPI SetOption => SPI.SetAnimation;
        public override bool OptimalValue => OPTIMAL_ANIMATEMINIMIZINGMAXIMIZINGWINDOWS;
    }
}
