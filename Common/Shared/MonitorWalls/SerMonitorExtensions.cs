using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.MonitorWalls
{
    public static class SerMonitorExtensions
    {
        /// <summary>
        /// The client's model of a system's monitor.
        /// </summary>
        public static MonitorModel ToMonitorModel(this ISerMonitor monitor)
        {
            var model = new MonitorModel
            {
                Id = monitor.Id,
                Name = monitor.Name,
                Number = monitor.Number,
                DeviceId = monitor.DeviceId,
                SystemId = monitor.SystemId,
                Layout = monitor.Layout.ToLayoutType().ToString(),
                // The system counts cells from 1, the client from 0.
                MaximizedCell = monitor.MaximizedCell - 1,
                IsUserAllowedToSendTo = monitor.CanEdit
            };
            // A monitor with no cells gets an empty list, not null. Each cell points back to its
            // monitor model. Sorting by index puts system indexes 2, 1 at list positions 0, 1, so
            // a cell's position matches its index when there are no gaps.
            model.Cells = (monitor.Cells ?? new List<ISerMonitorCell>()).Select(cell => new MonitorCellModel
            {
                Index = (int)cell.Index - 1,
                MonitorId = monitor.Id,
                SystemId = monitor.SystemId,
                MonitorModel = model,
                DataSourceId = cell.DataSourceId,
                Time = cell.Time,
                Speed = cell.Speed,
                X = (int?)cell.X,
                Y = (int?)cell.Y,
                Z = (int?)cell.Z,
                CropWidth = cell.CropWidth,
                CropHeight = cell.CropHeight
            }).OrderBy(cell => cell.Index).ToList();
            return model;
        }
    }
}
