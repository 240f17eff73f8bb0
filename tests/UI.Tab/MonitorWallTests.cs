using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.MonitorWalls;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// The monitor wall tab's data: the walls of the in-memory system ("Control room", monitor 1 with
    /// two cells) read the way the monitor wall manager reads them, a cell selection pushed to the
    /// wall and heard back as the system's selections event, and the choice of the cell a navigation
    /// enters a monitor by.
    /// </summary>
    public class MonitorWallTests
    {
        private const string WorkstationId = "ws-monitor-wall";

        private static async Task<(ISerSystem System, ISerMonitorWall Wall)> ConnectedWall()
        {
            var repository = new SerRepository(new SerenityConnectionStore(new SerClientFactory()));
            var system = await repository.ConnectionStore.AddConnection(
                new SystemModel { Address = "127.0.0.1", Port = 443, UseSsl = true, Username = "admin", Password = "admin123" }, WorkstationId, false);
            var walls = await repository.GetMonitorWallsAsync();
            return (system, walls.Single(w => w.SystemId == system.ID).MonitorWalls.Single(w => w.Id == "wall-1"));
        }

        [Fact]
        public async Task MonitorWall_HoldsItsMonitorsAndTheCellSelectionsPushedToIt()
        {
            var (system, serWall) = await ConnectedWall();

            var wall = await serWall.ToMonitorWallModel(system.ID, system.Name);
            Assert.Equal("Control room", wall.Name);
            var monitor = wall.Positions.Single().Monitor;
            Assert.Equal(1, monitor.Number);
            Assert.Equal(new[] { 0, 1 }, monitor.Cells.Select(c => c.Index));
            Assert.Equal("ds-1", monitor.Cells[0].DataSourceId);
            Assert.Same(monitor, monitor.Cells[1].MonitorModel);

            // Positions and cells are pushed from 1 as the system counts; the client reads them from 0.
            Assert.True(await serWall.UpdateMonitorCellSelection(1, 2, MonitorCellInputMode.Ptz));
            try
            {
                var selection = (await serWall.ToMonitorWallModel(system.ID, system.Name)).Selections.Single();
                Assert.Equal(0, selection.MonitorIndex);
                Assert.Equal(1, selection.CellIndex);
                Assert.Equal(MonitorCellInputMode.PTZ, selection.InputMode);
                Assert.Equal("admin", selection.Username);

                // Every workstation hears of it through the selections event, marked with the workstation that made it.
                var heard = (await system.GetRetroactiveWebSocketEvents(500, null))
                    .First(e => e.Situation_Type == "system/monitorwallselections_modified");
                Assert.Equal(WorkstationId, heard.Source_Client_ID);
                var changes = JsonConvert.DeserializeObject<SerMonitorWallModifiedProperties>(JsonConvert.SerializeObject(heard.Properties));
                Assert.Equal("wall-1", changes.MonitorWallId);
                Assert.Equal(1, changes.ModChanges.Selections.Single().CellIndex - 1);
            }
            finally
            {
                Assert.True(await serWall.UpdateMonitorCellSelection(null, null, MonitorCellInputMode.Navigation));
            }
            Assert.Empty((await serWall.ToMonitorWallModel(system.ID, system.Name)).Selections);
        }

        [Fact]
        public async Task UpdateMonitorCellSelection_OnAPositionTheWallDoesNotHave_IsRefused()
        {
            var (system, serWall) = await ConnectedWall();

            Assert.False(await serWall.UpdateMonitorCellSelection(2, 1, MonitorCellInputMode.Navigation));

            Assert.Empty((await serWall.ToMonitorWallModel(system.ID, system.Name)).Selections);
        }

        private static MonitorPositionModel TwoByTwoMonitor()
        {
            var monitor = new MonitorModel { Id = "m", Number = 7 };
            for (int i = 0; i < 4; i++)
            {
                monitor.Cells.Add(new MonitorCellModel
                {
                    Index = i,
                    MonitorModel = monitor,
                    CellLayout = new CellLayoutModel { Row = i / 2 * 60, Column = i % 2 * 60, RowSpan = 60, ColumnSpan = 60 }
                });
            }
            return new MonitorPositionModel { MonitorId = "m", Monitor = monitor, Left = 100, Top = 0, Width = 320, Height = 180 };
        }

        [Fact]
        public void FindClosestMonitorCell_EntersTheMonitorAtTheCellNearestThePointOnTheSideAsked()
        {
            var position = TwoByTwoMonitor();

            // Coming from the right: the right-hand cells, the lower one for a point low on the edge.
            Assert.Equal(3, position.FindClosestMonitorCell(new Point(420, 170), checkRight: true).Index);
            // Coming from the left near the top: the top-left cell.
            Assert.Equal(0, position.FindClosestMonitorCell(new Point(1, 10), checkLeft: true).Index);
            // Coming from below on the right: the bottom-right cell.
            Assert.Equal(3, position.FindClosestMonitorCell(new Point(400, 180), checkBottom: true).Index);
        }

        [Fact]
        public void FindClosestMonitorCell_WithoutLaidOutCells_FallsBackToTheFirstCell_AndToNoneOnAnEmptyMonitor()
        {
            var position = TwoByTwoMonitor();
            foreach (var cell in position.Monitor.Cells)
            {
                cell.CellLayout = null;
            }
            Assert.Equal(0, position.FindClosestMonitorCell(new Point(420, 170), checkRight: true).Index);

            position.Monitor.Cells.Clear();
            Assert.Null(position.FindClosestMonitorCell(new Point(420, 170), checkRight: true));
        }
    }
}
