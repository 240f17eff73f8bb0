using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Playback changes of the video shown under the plugin.
    /// </summary>
    public interface IOCCPluginPlaybackNotifications
    {
        void OnVideoRemoved();

        void OnVideoPaused();

        void OnNewVideoSourcePlaying(PlayingState state);

        void OnPlayUpdate(bool isLive, DateTime? anchorTime, DateTime? initiationTime, double speed);
    }
}
