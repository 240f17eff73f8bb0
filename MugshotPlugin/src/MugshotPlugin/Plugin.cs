using System.Reflection;
using System.Windows;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace MugshotPlugin
{
    /// <summary>
    /// The plugin the container creates: a picture slideshow, run by its PluginModel.
    /// </summary>
    public class Plugin : PluginBase, IOCCPlugin1
    {
        private readonly PluginModel _model;

        /// <summary>
        /// The model is built here, before the host asks for a control. This lets state be set or
        /// read before CreateControl runs.
        /// </summary>
        public Plugin(IHost host)
        {
            _model = new PluginModel(host);
        }

        public override string Name => "Mugshot";

        public override string Description => "Shows the pictures of a folder as a slideshow.";

        public override string PluginID => "MugshotPlugin";

        /// <summary>
        /// Reports the running assembly's version, so the value follows the build.
        /// </summary>
        public override string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public override bool IsOverlay => false;

        public override string GetPluginKey()
        {
            return "PLUGIN_KEY_PLACEHOLDER";
        }

        public override FrameworkElement CreateControl()
        {
            return _model.PluginCreateControl();
        }

        public override void Shutdown()
        {
            _model.PluginShutdown();
        }

        #region IOCCPlugin1

        public bool RequiresCredentials => false;

        public string GetPluginState()
        {
            return _model.Plugin1GetPluginState();
        }

        public void SetPluginState(string pluginState)
        {
            _model.Plugin1SetPluginState(pluginState);
        }

        /// <summary>
        /// Login, Logout and the two notifications below are left empty. This matches
        /// RequiresCredentials being false.
        /// </summary>
        public void Login(string credentials)
        {
        }

        public void Logout()
        {
        }

        public void OnCameraOnScreeen(string cameraId, bool onScreen)
        {
        }

        public void OnThumbnailPreferenceNotification(bool show)
        {
        }

        #endregion
    }
}
