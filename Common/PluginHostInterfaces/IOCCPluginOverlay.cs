using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Video cell notifications for an overlay plugin.
    /// </summary>
    public interface IOCCPluginOverlay
    {
        void OnVideoTimer(DateTime time);

        void OnVideoRemoved();

        void OnVideoPlayPause(string videoDataSource, string cameraNumber, bool isLive, bool isPlaying, DateTime time);
    }
}
