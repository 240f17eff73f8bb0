using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.MonitorWalls
{
    public static class SerMonitorWallExtensions
    {
        /// <summary>
        /// The client's model of a system's monitor wall, with its monitors and the users'
        /// selections (indexes from 0; the system counts from 1).
        /// </summary>
        public static async Task<MonitorWallModel> ToMonitorWallModel(this ISerMonitorWall monitorWall, string systemId, string systemName)
        {
            var monitors = await monitorWall.GetMonitorsAsync();
            var wall = new MonitorWallModel
            {
                Id = monitorWall.Id,
                Name = monitorWall.Name,
                SystemId = systemId,
                SystemName = systemName
            };
            wall.Positions = monitorWall.Positions.Select(p => new MonitorPositionModel
            {
                MonitorId = p.MonitorId,
                Monitor = monitors.FirstOrDefault(m => m.Id == p.MonitorId)?.ToMonitorModel(),
                Left = p.Left,
                Top = p.Top,
                Width = p.Width,
                Height = p.Height
            }).ToList();
            wall.Selections = monitorWall.Selections.Select(s => s.ToMonitorCellSelectionModel()).ToList();
            return wall;
        }

        /// <summary>
        /// Sets this user's selected cell of the wall (indexes from 1), or clears it with nulls.
        /// </summary>
        public static Task<bool> UpdateMonitorCellSelection(this ISerMonitorWall monitorWall, int? monitorIndex, int? cellIndex, MonitorCellInputMode inputMode)
        {
            return monitorWall.SaveMonitorCellSelectionAsync(monitorIndex, cellIndex, inputMode.ToString());
        }
    }
}
