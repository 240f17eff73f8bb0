namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// The first general plugin interface, kept for older plugins; IOCCPluginGeneral replaces it.
    /// </summary>
    public interface IOCCPlugin1
    {
        bool RequiresCredentials { get; }

        string GetPluginState();

        void SetPluginState(string pluginState);

        void Login(string credentials);

        void Logout();

        void OnCameraOnScreeen(string cameraId, bool onScreen);

        void OnThumbnailPreferenceNotification(bool show);
    }
}
