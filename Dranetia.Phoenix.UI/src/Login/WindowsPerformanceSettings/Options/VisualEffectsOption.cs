/*
 * Ties the Windows visual effects choice to the VisualFXSetting value under the current user's
 * VisualEffects key; IsOptimal holds only when that value reads exactly 3.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class VisualEffectsOption : RegistryPerformanceOption
    {
        private const string REGVALUE_VISUALEFFECTS = "VisualFXSetting";
        private const int OPTIMAL_VISUALFXSETTING = 3;

        protected override string SubKey => REGKEY_VISUALEFFECTS;
        protected override string ValueName => REGVALUE_VISUALEFFECTS;
        public override int OptimalValue => OPTIMAL_VISUALFXSETTING;

        public VisualEffectsOption(IRegistryUtils registryUtils) : base(registryUtils)
        {
        }
    }
}
