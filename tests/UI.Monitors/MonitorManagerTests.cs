using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Newtonsoft.Json;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Monitors
{
    /// <summary>
    /// The monitor manager's list of the systems' monitors (which monitor shows what), kept in step
    /// with the system's monitor added and removed notices, and the notices a saved change of a monitor
    /// or of its cells gives; monitor 1 of the in-memory system shows ds-1 and ds-2.
    /// </summary>
    public class MonitorManagerTests
    {
        /// <summary>
        /// Signs in a new session on each call and builds the manager over it; the messenger is
        /// private, so notices stay inside the test.
        /// </summary>
        private static async Task<(MonitorManager Manager, ISerSystem System)> ConnectedManager()
        {
            var securityManager = await StandInSession.SignIn();
            var manager = new MonitorManager(securityManager, new RemoteMonitorService(securityManager), null,
                new SchedulerFactory(), null, new Messenger(), null);
            return (manager, securityManager.SerSystem);
        }

        [Fact]
        public async Task HandleAddMonitorAsync_ListsTheMonitorWithWhatItsCellsShow_AndRemoveTakesItOut()
        {
            var (manager, system) = await ConnectedManager();

            await manager.HandleAddMonitorAsync(system.ID, "mon-1", "Control room left");
            // The same add notice twice must still leave one entry for mon-1.
            await manager.HandleAddMonitorAsync(system.ID, "mon-1", "Control room left");

            var monitor = manager.Monitors.Single();
            Assert.Same(monitor, manager.FindMonitorModelById("mon-1"));
            // The number and cells come from the system's monitor, not from the notice, which
            // carries only the id and name.
            Assert.Equal(1, monitor.Number);
            Assert.Equal(new[] { "ds-1", "ds-2" }, monitor.Cells.Select(c => c.DataSourceId));

            manager.HandleRemoveMonitorAsync(system.ID, "mon-1");
            Assert.Empty(manager.Monitors);
            Assert.Null(manager.FindMonitorModelById("mon-1"));
        }

        [Fact]
        public async Task ChangesSavedToAMonitorAndItsCells_AreHeardAsTheSystemsMonitorNotices()
        {
            // A named workstation id, so the notices can be traced to this session through
            // Source_Client_ID.
            var session = await StandInSession.SignIn(workstationId: "ws-admin");
            var system = session.SerSystem;
            var monitors = new RemoteMonitorService(session);
            var monitor = await system.GetSerMonitorAsync("mon-1");

            // Puts ds-3 into cell 2 of monitor number 1, which showed ds-2, then maximizes that
            // cell; both changes are saved before the notices are read.
            Assert.True(await monitors.PushDatasourceToMonitor(1, 2, "ds-3", null));
            monitor.MaximizedCell = 2;
            Assert.True((await monitor.SaveAsync()).IsSuccess);
            // The finally block undoes both changes, so other tests find monitor 1 showing ds-1
            // and ds-2 with no cell maximized.
            try
            {
                // Read as the event manager reads them.
                var notices = await system.GetRetroactiveWebSocketEvents(500, null);
                var cellNotice = notices.First(e => e.Situation_Type == "admin/monitor_cell_modified");
                Assert.Equal("ws-admin", cellNotice.Source_Client_ID);
                Assert.Equal("mon-1", cellNotice.Properties["monitor_id"]);
                Assert.Equal(2, Convert.ToInt32(cellNotice.Properties["monitor_cell_index"]));
                // The cell notice carries the value before and after the change: ds-2 replaced by
                // ds-3.
                Assert.Equal("ds-2", cellNotice.GetModOriginalFromProperties()["data_source_id"]);
                Assert.Equal("ds-3", cellNotice.GetModChangesFromProperties()["data_source_id"]);

                // Round-tripped through JSON to read the property bag as typed monitor properties.
                var monitorNotice = JsonConvert.DeserializeObject<SerMonitorModifiedProperties>(
                    JsonConvert.SerializeObject(notices.First(e => e.Situation_Type == "admin/monitor_modified").Properties));
                Assert.Equal("mon-1", monitorNotice.MonitorId);
                // Before the save no cell was maximized; the changes hold cell 2 and the monitor
                // number but no name.
                Assert.Null(monitorNotice.ModOriginal.MaximizedCell);
                Assert.Equal(2, monitorNotice.ModChanges.MaximizedCell);
                Assert.Equal(1, monitorNotice.ModChanges.Number);
                Assert.Null(monitorNotice.ModChanges.Name);
            }
            finally
            {
                monitor.MaximizedCell = null;
                await monitor.SaveAsync();
                await monitors.PushDatasourceToMonitor(1, 2, "ds-2", null);
            }
        }

        [Fact]
        public async Task MonitorNotices_ForAMonitorTheSystemDoesNotHave_LeaveTheListAsItIs()
        {
            var (manager, system) = await ConnectedManager();
            await manager.HandleAddMonitorAsync(system.ID, "mon-1", "Control room left");

            // A monitor the system does not have is not added, and removing it leaves mon-1 in
            // place.
            await manager.HandleAddMonitorAsync(system.ID, "mon-unknown", "Nowhere");
            manager.HandleRemoveMonitorAsync(system.ID, "mon-unknown");

            Assert.Equal("mon-1", manager.Monitors.Single().Id);
        }
    }
}
