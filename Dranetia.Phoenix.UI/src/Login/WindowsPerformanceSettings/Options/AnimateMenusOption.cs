/*
 * Supplies the Win32 get and set parameters for menu animation to the shared system-parameter
 * logic; optimal means menu animation is disabled.
 */
namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class AnimateMenusOption : Win32PerformanceOption
    {
        private const bool OPTIMAL_ANIMATEMENUS = false;

        protected override Common.Windows.SPI GetOption => Common.Windows.SPI.GetMenuAnimation;
        protected override Common.Windows.SPI SetOption => Common.Windows.SPI.SetMenuAnimation;
        public override bool OptimalValue => OPTIMAL_ANIMATEMENUS;
    }
}
