/*
 * Defines how the local and remote monitor services, which are exposed as properties, are
 * coordinated. Here monitors are addressed by a system id plus a monitor id. The cell layout
 * arrives as a string, while the local service takes a nullable LayoutType. Loading is
 * asynchronous and has a separate cancel call. Register returns an IDisposable handle.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Interfaces.Monitor;
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Monitors
{
    public interface IMonitorManager
    {
        IDisposable Register();
        Task LoadAsync();
        void CancelLoad();
        IRemoteMonitorService RemoteMonitorService { get; }
        ILocalMonitorService LocalMonitorService { get; }
        Task HandleModifyMonitorAsync(string systemId, string monitorId, int? oldMonitorNumber, int? newMonitorNumber, string monitorName, string cellLayout, bool maximizedCellChanged, int? maximizedCell);
        void HandleRemoveMonitorAsync(string systemId, string monitorId);
        Task HandleAddMonitorAsync(string systemId, string monitorId, string monitorName);
        Task HandleModifyCellAsync(MonitorCellModifiedModel monitorCellModifiedModel);
        void NotifyTabChanged(TabViewModel tabViewModel);
        Task UnloadAsync();
        MonitorModel FindMonitorModelById(string monitorId);
    }
}
