/*
 * Plugin-side calls for thumbnail and on-screen camera notifications, saving and restoring state
 * as a string, and credential login and logout.
 */
namespace Dranetia.Phoenix.PluginHost.Client
{
    public interface IPluginGeneralInternal
    {
        void OnThumbnailPreferenceNotification(bool show);

        void OnCameraOnScreen(string cameraId, bool onScreen);

        string GetPluginState();

        void SetPluginState(string pluginState);

        bool RequiresCredentials { get; }

        void Login(string credentials);

        void Logout();
    }
}
