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
            return (changes?.Selections ?? new List<SerMonitorCellSelection>()).Select(ToMonitorCellSelectionModel).ToList();
        }

        /// <summary>
        /// A user's cell selection on a monitor wall (indexes from 0; the system counts from 1).
        /// </summary>
        public static MonitorCellSelectionModel ToMonitorCellSelectionModel(this SerMonitorCellSelection selection)
        {
            return new MonitorCellSelectionModel
            {
                MonitorIndex = selection.MonitorIndex - 1,
                CellIndex = selection.CellIndex - 1,
                Username = selection.Username,
                InputMode = Enum.TryParse(selection.InputMode, out MonitorCellInputMode inputMode) ? inputMode : MonitorCellInputMode.Navigation,
                LastModifiedTime = selection.LastModifiedTime
            };
        }
    }
}
