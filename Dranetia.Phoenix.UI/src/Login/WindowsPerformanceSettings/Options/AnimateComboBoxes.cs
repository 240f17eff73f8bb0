/*
 * Tells the shared Win32 system-parameter logic which get and set parameters control combo box
 * animation, with animation off counting as optimal.
 */
namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class AnimateComboBoxes : Win32PerformanceOption
    {
        private const bool OPTIMAL_ANIMATECOMBOBOX = false;

        protected override Common.Windows.SPI GetOption => Common.Windows.SPI.GetComboBoxAnimation;
        protected override Common.Windows.SPI SetOption => Common.Windows.SPI.SetComboBoxAnimation;
        public override bool OptimalValue => OPTIMAL_ANIMATECOMBOBOX;
    }
}
