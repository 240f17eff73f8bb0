/*
 * Asks the host to load a data source, optionally from a given time, using this client's Headers.
 */
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using System;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    public class IXMERIAHostSetDatasource : ClientBase, IOCCHostSetDatasource
    {
        private readonly IPluginClientIpc _ipc;

        public IXMERIAHostSetDatasource(IPluginClientIpc ipc, string id) : base(id)
        {
            _ipc = ipc;
        }

        public void SetDatasource(string datasourceId, DateTime? utcTime)
        {
            var start = new LoadDataSourceAtTimeRequest
            {
                DataSourceId = datasourceId,
                StartTimeUtcTicks = utcTime.HasValue ? utcTime.Value.Ticks : 0
            };

            _ipc.ContainerStateService.LoadDataSourceAtTime(start, Headers);
        }
    }
}
