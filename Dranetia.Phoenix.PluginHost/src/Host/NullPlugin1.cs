/*
 * No-op plugin: its shared Instance asks for no credentials, reports an empty state string, and
 * ignores login, logout, state restore and camera or thumbnail notifications.
 */
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    class NullPlugin1 : IOCCPlugin1
    {
        public static readonly NullPlugin1 Instance = new NullPlugin1();
        public bool RequiresCredentials => false;

        public string GetPluginState()
        {
            // An empty state is reported because this plugin has nothing to save.
            return string.Empty;
        }

        public void Login(string credentials)
        {
            // Do nothing
        }

        public void Logout()
        {
            // Do nothing
        }

        public void OnCameraOnScreeen(string cameraId, bool onScreen)
        {
            // Do nothing
        }

        public void OnThumbnailPreferenceNotification(bool show)
        {
            // Do nothing
        }

        public void SetPluginState(string pluginState)
        {
            // Do nothing
        }
    }

}
