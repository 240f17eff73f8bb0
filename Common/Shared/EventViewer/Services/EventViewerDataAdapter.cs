using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Transport;

namespace Dranetia.Phoenix.Shared.EventViewer.Services
{
    /// <summary>
    /// The viewer inside the client: the client's window hands it the systems, and it has no
    /// host to ask for streams or to close it.
    /// </summary>
    public class EventViewerDataAdapter : IEventViewerDataAdapter
    {
        private readonly ISerClientFactory _clientFactory = new SerClientFactory();

        public EventViewerDataAdapter(ILogger logger)
        {
            Logger = logger;
        }

        protected ILogger Logger { get; }

        public virtual bool IsRunningAsPlugin => false;

        public virtual Task<IList<ConnectedSystemModel>> GetConnectedSystems()
        {
            return Task.FromResult<IList<ConnectedSystemModel>>(new List<ConnectedSystemModel>());
        }

        /// <summary>
        /// Connects to the system's base URI (scheme, host and port) with its auth token.
        /// </summary>
        public virtual async Task<IList<ISerEvent>> GetEvents(ConnectedSystemModel system, int maxEvents)
        {
            var uri = new Uri(system.BaseURI);
            using (var client = await _clientFactory.CreateClientAsync(uri.Host, null, null, uri.Port, uri.Scheme == Uri.UriSchemeHttps, null, system.AuthToken))
            {
                var serSystem = await client.GetSystemAsync();
                return await serSystem.GetRetroactiveWebSocketEvents(maxEvents);
            }
        }

        public virtual void InitiateStreams(List<string> cameraList)
        {
            Logger.Debug($"No host to start {cameraList.Count} streams in.");
        }

        public virtual void RequestClose()
        {
            Logger.Debug("No host to close the event viewer.");
        }
    }
}
