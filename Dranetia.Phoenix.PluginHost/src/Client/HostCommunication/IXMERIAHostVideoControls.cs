/*
 * Gives the plugin playback control over the host's on-screen video: speed, pause and play, seek,
 * jump to live, choosing a data source, and playback notifications. Each control call sends one
 * ContainerStateService request with the Headers inherited from ClientBase. Notification
 * registration goes to a component built in the constructor, which Dispose releases.
 */
using System;
using NodaTime;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    /// <summary>
    /// Playback control calls for the plugin; unlike IXMERIAHostSetVideoPosition, these calls do not
    /// check the host reply, so failures pass silently.
    /// </summary>
    internal class IXMERIAHostVideoControls : ClientBase, IOCCHostPlaybackController, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IPluginClientIpc _ipc;
        private readonly PlaybackNotificationRegistrationComponent _registration;

        public IXMERIAHostVideoControls(IPluginClientIpc ipc, ILogger logger, IPluginAdapter pluginAdapter, string id) : base(id)
        {
            _ipc = ipc;
            _logger = logger;
            // The adapter and logger are handed to the registration component; this class does not
            // keep the adapter.
            _registration = new PlaybackNotificationRegistrationComponent(ipc, pluginAdapter, logger);
        }

        public void AdjustSpeed(PlaybackSpeed speed)
        {
            // Only speed.Value crosses the IPC boundary.
            var req = new SpeedAdjRequest() {Speed = speed.Value};
            _ipc.ContainerStateService.AdjustSpeed(req, Headers);
        }

        public void Pause()
        {
            _ipc.ContainerStateService.Pause(new Request(), Headers);
        }

        public void Play()
        {
            // Play maps to the host's UnPause call.
            _ipc.ContainerStateService.UnPause(new Request(), Headers);
        }

        public void RegisterForVideoPlaybackNotifications(bool shouldSend, bool provideMetadataAssociations = false)
        {
            _registration.RegisterForPlaybackNotifications(shouldSend, provideMetadataAssociations, Headers);
        }

        public void Seek(DateTime utcTime)
        {
            // Same UTC handling as IXMERIAHostSetVideoPosition: NodaTime's FromDateTimeUtc needs a
            // Utc kind, and Unspecified values are taken as local.
            if (utcTime.Kind != DateTimeKind.Utc)
            {
                _logger.Debug($"Stream time should be in UTC. It was {utcTime.Kind} instead. Converting to UTC.");
                utcTime = utcTime.ToUniversalTime();
            }
            var req = new SeekRequest()
                          {
                              SeekState = new SeekState()
                                              {
                                                  Anchor = Instant.FromDateTimeUtc(utcTime).ToUnixTimeTicks()
                                              }
                          };
            _ipc.ContainerStateService.Seek(req, Headers);
        }

        public void JumpToLive()
        {
            _ipc.ContainerStateService.JumpToLive(new Request(), Headers);
        }

        public void SetOnScreenDataSource(string datasourceId, DateTime? utcStartTime)
        {
            var start = new LoadDataSourceAtTimeRequest
            {
                DataSourceId = datasourceId,
                StartTimeUtcTicks = utcStartTime.HasValue ? utcStartTime.Value.Ticks : 0
            };

            _ipc.ContainerStateService.LoadDataSourceAtTime(start, Headers);
        }

        public void Dispose()
        {
            // Releases the registration component; the IPC client is not disposed here.
            _registration.Dispose();
        }
    }
}
