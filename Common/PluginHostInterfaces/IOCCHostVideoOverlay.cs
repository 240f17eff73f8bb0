namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostVideoOverlay
    {
        /// <summary>
        /// Pairs with the OnVideoView methods of IOCCPluginVideoOverlay.
        /// </summary>
        void RegisterForVideoViewNotifications(bool send);
    }
}
