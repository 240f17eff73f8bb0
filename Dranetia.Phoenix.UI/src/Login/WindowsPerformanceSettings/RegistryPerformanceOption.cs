/*
 * Base for options stored as integers in the registry. Subclasses name a subkey and a value, and
 * CurrentValue reads and writes that value through the registry helper.
 */
using Microsoft.Win32;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings
{
    public abstract class RegistryPerformanceOption : PerformanceOption<int>
    {
        private readonly IRegistryUtils _registryUtils;

        /// <summary>
        /// Shared subkey paths, relative to the hive, that subclasses return from SubKey.
        /// </summary>
        protected const string REGKEY_CONTROLPANEL_EXPLORER_ADVANCED = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";
        protected const string REGKEY_VISUALEFFECTS = @"Software\Microsoft\Windows\CurrentVersion\Explorer\VisualEffects";

        protected abstract string SubKey { get; }
        protected abstract string ValueName { get; }
        /// <summary>
        /// Fixed to the current user hive, so reads and writes only touch the signed-in user's
        /// settings.
        /// </summary>
        private const RegistryHive _hive = RegistryHive.CurrentUser;

        public RegistryPerformanceOption(IRegistryUtils registryUtils)
        {
            _registryUtils = registryUtils;
        }

        public override int CurrentValue
        {
            get => _registryUtils.GetValue<int>(_hive, SubKey, ValueName);
            set => _registryUtils.SetValue(_hive, SubKey, ValueName, value);
        }
    }
}
