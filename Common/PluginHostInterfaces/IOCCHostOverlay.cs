namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostOverlay
    {
        /// <summary>
        /// Pass true to receive video cell notifications and false to stop them.
        /// </summary>
        void RegisterForVideoCellNotifications(bool send);

        void SetOverlayAnchor(AnchorTypes anchoredTo, double percentage, int min, int max);
    }
}
