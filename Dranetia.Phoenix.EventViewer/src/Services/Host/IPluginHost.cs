/*
 * Narrow view of the plugin host used by the data adapter and system monitor, so they need not
 * query host services themselves.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.EventViewer.Services.Host
{
    internal interface IPluginHost
    {
        Task<IList<SystemInfo>> GetConnectedSystems();
        string AuthToken { get; }
        string BaseUri { get; }

        void InitiateStreams(List<string> cameraList);
        void RequestClose();
    }
}
