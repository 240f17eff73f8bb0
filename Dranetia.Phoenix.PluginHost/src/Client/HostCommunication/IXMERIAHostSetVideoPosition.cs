/*
 * Moves host playback to a UTC instant by sending a Seek request, and raises on a failed reply.
 */
using System;
using NodaTime;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostSetVideoPosition : ClientBase, IOCCHostSetVideoPosition
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        private readonly IClock _clock;
        private readonly ILogger _logger;

        public IXMERIAHostSetVideoPosition(IPluginClientIpc pluginToHostIpc, IClock clock, ILogger logger, string id) :base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;
            _clock = clock;
            _logger = logger;
        }

        public void SetVideoPosition(DateTime utcTime)
        {
            // NodaTime's Instant.FromDateTimeUtc accepts only Utc-kind values, so other kinds are
            // converted first. ToUniversalTime treats an Unspecified kind as local time.
            if (utcTime.Kind != DateTimeKind.Utc)
            {
                _logger.Debug($"Stream time should be in UTC. It was {utcTime.Kind} instead. Converting to UTC.");
                utcTime = utcTime.ToUniversalTime();
            }
            
            var req = new SeekRequest()
                          {
                              SeekState = new Dranetia.Phoenix.PluginHost.IPC.Services.SeekState()
                                              {
                                                  Anchor = Instant.FromDateTimeUtc(utcTime).ToUnixTimeTicks()
                                              }
                          };
            _pluginToHostIpc.ContainerStateService.Seek(req, Headers).ThrowIfFailed();
        }
    }
}
