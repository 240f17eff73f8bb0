using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// IOCCHostOverlay with a chosen interval for the video timer notifications.
    /// </summary>
    public interface IOCCHostOverlayEx : IOCCHostOverlay
    {
        void RegisterForVideoCellNotifications(bool send, TimeSpan? onVideoTimerInterval = default);
    }
}
