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

        /// <summary>
        /// The user name the login window signs in with by itself (empty: none saved).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Username
        {
            get => (string)this[nameof(Username)];
            set => this[nameof(Username)] = value;
        }

        /// <summary>
        /// The password that goes with Username.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get => (string)this[nameof(Password)];
            set => this[nameof(Password)] = value;
        }

        /// <summary>
        /// Skips the check of enhanced decoders against a VxPro system at login.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool Vxpddebug => (bool)this[nameof(Vxpddebug)];

        /// <summary>
        /// Where the prime window was, to reopen it there.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double PrimeWindowLeft
        {
            get => (double)this[nameof(PrimeWindowLeft)];
            set => this[nameof(PrimeWindowLeft)] = value;
        }

        /// <summary>
        /// Where the prime window was, to reopen it there.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double PrimeWindowTop
        {
            get => (double)this[nameof(PrimeWindowTop)];
            set => this[nameof(PrimeWindowTop)] = value;
        }

        /// <summary>
        /// The prime window's height, to reopen it so (0: default).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double PrimeWindowHeight
        {
            get => (double)this[nameof(PrimeWindowHeight)];
            set => this[nameof(PrimeWindowHeight)] = value;
        }

        /// <summary>
        /// The prime window's width.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("360")]
        public double PrimeWindowWidth
        {
            get => (double)this[nameof(PrimeWindowWidth)];
            set => this[nameof(PrimeWindowWidth)] = value;
        }

        /// <summary>
        /// Where the first alerts banner window was.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double AlertsBannerWindow1Left
        {
            get => (double)this[nameof(AlertsBannerWindow1Left)];
            set => this[nameof(AlertsBannerWindow1Left)] = value;
        }

        /// <summary>
        /// Where the first alerts banner window was.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double AlertsBannerWindow1Top
        {
            get => (double)this[nameof(AlertsBannerWindow1Top)];
            set => this[nameof(AlertsBannerWindow1Top)] = value;
        }

        /// <summary>
        /// Where the second alerts banner window was.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double AlertsBannerWindow2Left
        {
            get => (double)this[nameof(AlertsBannerWindow2Left)];
            set => this[nameof(AlertsBannerWindow2Left)] = value;
        }

        /// <summary>
        /// Where the second alerts banner window was.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double AlertsBannerWindow2Top
        {
            get => (double)this[nameof(AlertsBannerWindow2Top)];
            set => this[nameof(AlertsBannerWindow2Top)] = value;
        }

        /// <summary>
        /// The tags window's bounds (left,top,width,height,state).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TagsWindowPosition
        {
            get => (string)this[nameof(TagsWindowPosition)];
            set => this[nameof(TagsWindowPosition)] = value;
        }

        /// <summary>
        /// The share of a screen a new tab window takes.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("0.8")]
        public double DefaultTabAsPercentOfScreen => (double)this[nameof(DefaultTabAsPercentOfScreen)];

        /// <summary>
        /// Offers the test layouts and the test layout schema.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableCustomTestLayout => (bool)this[nameof(EnableCustomTestLayout)];

        /// <summary>
        /// How far a decoder's clock may be off before the user is told.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("2000")]
        public int MinTimeDivergenceForNotificationInMilliseconds => (int)this[nameof(MinTimeDivergenceForNotificationInMilliseconds)];

        /// <summary>
        /// Whether alarm sequencing tabs gather their diagnostics text.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableAlarmSequenceDiagnostics => (bool)this[nameof(EnableAlarmSequenceDiagnostics)];

        /// <summary>
        /// How often a shared display saves its workspace.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("60")]
        public int SaveSharedDisplayIntervalInSeconds => (int)this[nameof(SaveSharedDisplayIntervalInSeconds)];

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
        [DefaultSettingValue("0")]
        public int ComponentsTestWindowTabIndex
        {
            get => (int)this[nameof(ComponentsTestWindowTabIndex)];
            set => this[nameof(ComponentsTestWindowTabIndex)] = value;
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

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnablePluginIconLogging => (bool)this[nameof(EnablePluginIconLogging)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool LoadLastUsedFilterOnLogin => (bool)this[nameof(LoadLastUsedFilterOnLogin)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("20")]
        public int MaxSystemConnections => (int)this[nameof(MaxSystemConnections)];

        /// <summary>
        /// How long a playback command may wait for the video to answer.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("10")]
        public int VideoOutTimeoutSeconds => (int)this[nameof(VideoOutTimeoutSeconds)];

        /// <summary>
        /// How many videos a synchronized playback group may play at 16x, 32x, 64x and 128x.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("8")]
        public int MaxStreamsAt16x => (int)this[nameof(MaxStreamsAt16x)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("4")]
        public int MaxStreamsAt32x => (int)this[nameof(MaxStreamsAt32x)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("2")]
        public int MaxStreamsAt64x => (int)this[nameof(MaxStreamsAt64x)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public int MaxStreamsAt128x => (int)this[nameof(MaxStreamsAt128x)];

        /// <summary>
        /// The free space (bytes) an export download leaves on a fixed drive, and on a removable one.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1073741824")]
        public long MinimumDiskSpaceToDownloadExport => (long)this[nameof(MinimumDiskSpaceToDownloadExport)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("104857600")]
        public long MinimumExternalDiskSpaceToDownloadExport => (long)this[nameof(MinimumExternalDiskSpaceToDownloadExport)];

        /// <summary>
        /// Offers the reset of analytics counts in a cell's context menu (for debugging).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableResetCountDebugging => (bool)this[nameof(EnableResetCountDebugging)];

        /// <summary>
        /// How long one mouse wheel step zooms a PTZ camera, in milliseconds (0: the default 250).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public int MouseWheelZoomDelay => (int)this[nameof(MouseWheelZoomDelay)];
    }
}
