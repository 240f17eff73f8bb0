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
            return new MonitorModel
            {
                Id = monitor.Id,
                Name = monitor.Name,
                Number = monitor.Number,
                DeviceId = monitor.DeviceId,
                SystemId = monitor.SystemId
            };
        }
    }
}
