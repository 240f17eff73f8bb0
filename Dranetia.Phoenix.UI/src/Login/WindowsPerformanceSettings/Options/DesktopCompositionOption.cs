/*
 * Reads and toggles desktop composition through Win32 helpers rather than system parameters, and
 * counts composition turned off as the optimal state.
 */
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class DesktopCompositionOption : PerformanceOption<bool>
    {
        private const bool OPTIMAL_DWNCOMPOSITION = false;

        public override bool CurrentValue
        {
            get { return Win32.IsDwmCompositionEnabled; }
            set { Win32.DwmEnableComposition(value); }
        }
        public override bool OptimalValue => OPTIMAL_DWNCOMPOSITION;
    }
}
