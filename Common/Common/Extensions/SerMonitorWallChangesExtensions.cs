using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class SerMonitorWallChangesExtensions
    {
        /// <summary>
        /// The monitor positions of a monitor wall change; none when the change holds none.
        /// </summary>
        public static IList<MonitorPositionModel> GetMonitorPositionModels(this SerMonitorWallChanges changes)
        {
            return (changes?.Positions ?? new List<SerMonitorPosition>()).Select(p => new MonitorPositionModel
            {
                MonitorId = p.MonitorId,
                Left = p.Left,
                Top = p.Top,
                Width = p.Width,
                Height = p.Height
            }).ToList();
        }

        /// <summary>
        /// The users' cell selections of a monitor wall change (indexes from 0; the system counts from 1).
        /// </summary>
        public static IList<MonitorCellSelectionModel> GetMonitorCellSelectionModels(this SerMonitorWallChanges changes)
        {
            return (changes?.Selections ?? new List<SerMonitorCellSelection>()).Select(s => new MonitorCellSelectionModel
            {
                MonitorIndex = s.MonitorIndex - 1,
                CellIndex = s.CellIndex - 1,
                Username = s.Username,
                InputMode = Enum.TryParse(s.InputMode, out MonitorCellInputMode inputMode) ? inputMode : MonitorCellInputMode.Navigation,
                LastModifiedTime = s.LastModifiedTime
            }).ToList();
        }
    }
}
