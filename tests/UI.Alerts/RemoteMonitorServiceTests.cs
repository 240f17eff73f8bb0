using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Serenity.Interfaces;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Alerts
{
    /// <summary>
    /// Remote monitors: the remote monitor service against the monitors of the in-memory system
    /// (monitor 1 "Control room left" with two cells).
    /// </summary>
    public class RemoteMonitorServiceTests
    {
        /// <summary>
        /// Kept so the test can read the monitor back through the same session's repository.
        /// </summary>
        private ISecurityManager _session;

        private async Task<RemoteMonitorService> ConnectedService()
        {
            _session = await StandInSession.SignIn();
            return new RemoteMonitorService(_session);
        }

        [Fact]
        public async Task PushDatasourceToMonitor_SetsTheCellOfTheSystemsMonitor()
        {
            var service = await ConnectedService();

            Assert.True(await service.Exists(1));
            // Cells are numbered from 1; monitor 1 has two cells, so cell 3 does not exist.
            Assert.True(await service.Exists(1, 2));
            Assert.False(await service.Exists(1, 3));
            Assert.False(await service.Exists(9));
            Assert.True(await service.UserCanEditMonitor(1));

            Assert.True(await service.PushDatasourceToMonitor(1, 2, "ds-1", null));

            var monitor = await _session.Repository.Monitors.GetMonitorByNumberAsync(_session.SerSystem.ID, 1);
            // Cell 2 sits at index 1, since the service numbers cells from 1.
            Assert.Equal("ds-1", monitor.Cells[1].DataSourceId);
            // Pushing to a cell that already holds a data source still succeeds.
            Assert.True(await service.PushDatasourceToMonitor(1, 2, "ds-2", null));
        }

        [Fact]
        public async Task PushDatasourceToMonitor_RefusesBadCellsAndUnknownMonitors()
        {
            var service = await ConnectedService();

            // Cell 0 throws, while a cell past the end only returns false.
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => service.PushDatasourceToMonitor(1, 0, "ds-1", null));
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => service.Exists(1, 0));
            Assert.False(await service.PushDatasourceToMonitor(1, 5, "ds-1", null));
            Assert.False(await service.PushDatasourceToMonitor(9, 1, "ds-1", null));
            // An unknown data source returns false rather than throwing.
            Assert.False(await service.PushDatasourceToMonitor(1, 1, "ds-unknown", null));
            Assert.True(await service.PushDatasourceToMonitor(1, 1, "ds-1", null));
        }
    }
}
