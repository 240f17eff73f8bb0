namespace Dranetia.Phoenix.ExportPlayer.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportPlayerWindowPosition
        {
            get
            {
                return ((string)(this["ExportPlayerWindowPosition"]));
            }
            set
            {
                this["ExportPlayerWindowPosition"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCameraInfo
        {
            get
            {
                return ((bool)(this["ShowCameraInfo"]));
            }
            set
            {
                this["ShowCameraInfo"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ClipBinIsExpanded
        {
            get
            {
                return ((bool)(this["ClipBinIsExpanded"]));
            }
            set
            {
                this["ClipBinIsExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowAnalyticsDrawingDataOverlay
        {
            get
            {
                return ((bool)(this["ShowAnalyticsDrawingDataOverlay"]));
            }
            set
            {
                this["ShowAnalyticsDrawingDataOverlay"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowSimpleMotionOverlay
        {
            get
            {
                return ((bool)(this["ShowSimpleMotionOverlay"]));
            }
            set
            {
                this["ShowSimpleMotionOverlay"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowOpteraImmersivePositionIndicator
        {
            get
            {
                return ((bool)(this["ShowOpteraImmersivePositionIndicator"]));
            }
            set
            {
                this["ShowOpteraImmersivePositionIndicator"] = value;
            }
        }

        /// <summary>
        /// Port to use in streaming mode.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("43242")]
        public ushort StreamingModeSysPort
        {
            get
            {
                return ((ushort)(this["StreamingModeSysPort"]));
            }
            set
            {
                this["StreamingModeSysPort"] = value;
            }
        }

        /// <summary>
        /// Backing store for the UseGPUDecode setting.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseGpuDecodeEnabled
        {
            get
            {
                return ((bool)(this["UseGpuDecodeEnabled"]));
            }
            set
            {
                this["UseGpuDecodeEnabled"] = value;
            }
        }
    }
}
