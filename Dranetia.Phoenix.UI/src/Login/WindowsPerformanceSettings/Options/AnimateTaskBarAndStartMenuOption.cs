/*
 * Ties the taskbar and Start menu animation flag to the TaskbarAnimations value under the current
 * user's Explorer Advanced key; the optimal registry value is 0.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class AnimateTaskBarAndStartMenuOption : RegistryPerformanceOption
    {
        private const string REGVALUE_TASKBARANIMATIONS = "TaskbarAnimations";
        private const int OPTIMAL_TASKBARANIMATIONS = 0;

        protected override string SubKey => REGKEY_CONTROLPANEL_EXPLORER_ADVANCED;
        protected override string ValueName => REGVALUE_TASKBARANIMATIONS;
        public override int OptimalValue => OPTIMAL_TASKBARANIMATIONS;

        /// <summary>
        /// All reads and writes go through the registry helper handed to the base class.
        /// </summary>
        public AnimateTaskBarAndStartMenuOption(IRegistryUtils registryUtils) : base(registryUtils)
        {
        }
    }
}
