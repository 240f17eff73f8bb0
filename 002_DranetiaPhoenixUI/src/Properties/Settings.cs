using System.Configuration;

namespace Dranetia.Phoenix.UI.Properties
{
    /// <summary>
    /// The client's own settings: user-scoped values remembered between runs (login window) and the
    /// application's switches.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LoginWindowLastSystem
        {
            get => (string)this[nameof(LoginWindowLastSystem)];
            set => this[nameof(LoginWindowLastSystem)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LoginWindowUseSingleSignOn
        {
            get => (bool)this[nameof(LoginWindowUseSingleSignOn)];
            set => this[nameof(LoginWindowUseSingleSignOn)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string MSAAutoConnectSystems
        {
            get => (string)this[nameof(MSAAutoConnectSystems)];
            set => this[nameof(MSAAutoConnectSystems)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowMSAUpgradeMessage
        {
            get => (bool)this[nameof(ShowMSAUpgradeMessage)];
            set => this[nameof(ShowMSAUpgradeMessage)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double LoginWindowLeft
        {
            get => (double)this[nameof(LoginWindowLeft)];
            set => this[nameof(LoginWindowLeft)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double LoginWindowTop
        {
            get => (double)this[nameof(LoginWindowTop)];
            set => this[nameof(LoginWindowTop)] = value;
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseDeprecatedPtzClient => (bool)this[nameof(UseDeprecatedPtzClient)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnabledDispatcherTiming => (bool)this[nameof(EnabledDispatcherTiming)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableComponentsTestWindow => (bool)this[nameof(EnableComponentsTestWindow)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("10")]
        public int MaxAlarmsInCell => (int)this[nameof(MaxAlarmsInCell)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("500")]
        public int MaxAlerts => (int)this[nameof(MaxAlerts)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("500")]
        public int AlertProcessingIntervalInMilliseconds => (int)this[nameof(AlertProcessingIntervalInMilliseconds)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableDeviceOnlineOfflineLogging => (bool)this[nameof(EnableDeviceOnlineOfflineLogging)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableFolderTagsTreeDeferredScrolling => (bool)this[nameof(EnableFolderTagsTreeDeferredScrolling)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("15")]
        public int ConnectionLostCheckIntervalInSeconds => (int)this[nameof(ConnectionLostCheckIntervalInSeconds)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("3")]
        public int ConnectionReestablishedAutoDismissIntervalInSeconds => (int)this[nameof(ConnectionReestablishedAutoDismissIntervalInSeconds)];
    }
}
