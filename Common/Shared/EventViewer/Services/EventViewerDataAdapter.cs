using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Models;

namespace Dranetia.Phoenix.Shared.EventViewer.Services
{
    /// <summary>
    /// The viewer inside the client: the client's window hands it the systems, and it has no
    /// host to ask for streams or to close it.
    /// </summary>
    public class EventViewerDataAdapter : IEventViewerDataAdapter
    {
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
