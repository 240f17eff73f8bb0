using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostPlaybackController
    {
        void AdjustSpeed(PlaybackSpeed speed);

        void Pause();

        void Play();

        void RegisterForVideoPlaybackNotifications(bool shouldSend, bool provideMetadataAssociations = false);

        /// <summary>
        /// Takes a UTC time; convert local times before passing them.
        /// </summary>
        void Seek(DateTime utcTime);

        void JumpToLive();

        void SetOnScreenDataSource(string datasourceId, DateTime? utcStartTime);
    }
}
