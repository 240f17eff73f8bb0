using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.MonitorWalls;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// The monitor wall tab's data: the walls of the in-memory system ("Control room", monitor 1 with
    /// two cells) read the way the monitor wall manager reads them and laid out by the manager in the
    /// layout the monitor is switched to (the manager holds WPF viewers, so that runs where WPF is installed), and
    /// the choice of the cell a navigation enters a monitor by.
    /// </summary>
    public class MonitorWallTests
    {
        private const string WorkstationId = "ws-monitor-wall";

        private static async Task<(ISerSystem System, ISerMonitorWall Wall)> ConnectedWall()
        {
            var session = await StandInSession.SignIn(workstationId: WorkstationId);
            var system = session.SerSystem;
            var walls = await session.Repository.GetMonitorWallsAsync();
            return (system, walls.Single(w => w.SystemId == system.ID).MonitorWalls.Single(w => w.Id == "wall-1"));
        }

        [WpfFact]
        public async Task AWallsMonitorSwitchedToAGridShowsItsCellsWhereThatGridPutsThem()
        {
            var (system, serWall) = await ConnectedWall();
            var wall = await serWall.ToMonitorWallModel(system.ID, system.Name);
            Assert.Equal("Control room", wall.Name);
            var monitor = wall.Positions.Single().Monitor;
            Assert.Equal(new[] { 0, 1 }, monitor.Cells.Select(c => c.Index));
            var manager = new MonitorWallManager(Substitute.For<ISecurityManager>(),
                new TabCustomLayoutManager(new Lazy<IWorkspaceManager>(() => null), new Lazy<IViewModelFactory>(() => null)),
                null, new Messenger(), null, null);

            // The monitor goes to 7 x 7 the way the monitor wall tab records a layout change.
            monitor.Layout = CellLayout.Grid7x7.ToLayoutType().ToString();
            manager.PopulateCellLayouts(monitor);

            // 7 x 7 cells of 17 units each (of 120): the second cell sits next to the first.
            Assert.Equal(new[] { 0, 17 }, monitor.Cells.Select(c => c.CellLayout.Column));
            Assert.All(monitor.Cells, c => Assert.Equal((0, 17, 17), (c.CellLayout.Row, c.CellLayout.RowSpan, c.CellLayout.ColumnSpan)));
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
