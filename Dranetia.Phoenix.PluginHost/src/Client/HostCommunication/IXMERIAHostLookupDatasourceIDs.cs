/*
 * Asks the host which data source ids belong to a camera number and returns them as plain strings.
 */
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    public class IXMERIAHostLookupDatasourceIDs : ClientBase, IOCCHostLookupDatasourceIDs
    {
        private readonly IPluginClientIpc _ipc;
        
        public IXMERIAHostLookupDatasourceIDs(IPluginClientIpc ipc, string id) : base(id)
        {
            _ipc = ipc;
        }

        public List<string> LookupDatasourceIDs(string cameraNumber)
        {
            var request = new DataSourceNumber { Number = cameraNumber };
            var ids = _ipc.ContainerStateService.GetDataSourceIds(request, Headers);
            // Flattens the nested reply into a list of id strings, keeping the host's order.
            return ids.DataSourceIds.Ids.Select(x => x.Id).ToList();
        }
    }
}
