using System.Configuration;

namespace Dranetia.Phoenix.UI.Tucson.Properties
{
    /// <summary>
    /// Settings of the video layer: whether the configuration manager is shared with the main client and its port.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShareCfgMgr
        {
            get => (bool)this[nameof(ShareCfgMgr)];
            set => this[nameof(ShareCfgMgr)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public ushort SysPort
        {
            get => (ushort)this[nameof(SysPort)];
            set => this[nameof(SysPort)] = value;
        }

        /// <summary>
        /// How far behind now live video is asked for, in milliseconds.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LiveBuffer
        {
            get => (int)this[nameof(LiveBuffer)];
            set => this[nameof(LiveBuffer)] = value;
        }
    }
}
