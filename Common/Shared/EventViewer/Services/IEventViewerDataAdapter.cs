using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.EventViewer.Services
{
    /// <summary>
    /// Where the viewer gets its systems from and sends its requests to: the client, or the
    /// plugin host.
    /// </summary>
    public interface IEventViewerDataAdapter
    {
        bool IsRunningAsPlugin { get; }

        Task<IList<ConnectedSystemModel>> GetConnectedSystems();

        /// <summary>
        /// The newest events of the system, asked of the system at its address with its token.
        /// </summary>
        Task<IList<ISerEvent>> GetEvents(ConnectedSystemModel system, int maxEvents);

        void InitiateStreams(List<string> cameraList);

        void RequestClose();
    }
}
