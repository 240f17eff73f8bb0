using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.EventViewer.Models;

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

        void InitiateStreams(List<string> cameraList);

        void RequestClose();
    }
}
