namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// State, login and notification calls the host makes on a plugin.
    /// </summary>
    public interface IOCCPluginGeneral
    {
        bool RequiresCredentials { get; }

        string GetPluginState();

        void SetPluginState(string pluginState);

        void Login(string credentials);

        void Logout();

        void OnCameraOnScreen(string cameraId, bool onScreen);

        void OnThumbnailPreferenceNotification(bool show);
    }
}
