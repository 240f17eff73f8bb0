// Stand-in for the video management server's client SDK (Dranetia.Serenity): the monitor walls of a system.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitorWalls
    {
        string SystemId { get; }
        string SystemName { get; }
        IList<ISerMonitorWall> MonitorWalls { get; }
    }
}
