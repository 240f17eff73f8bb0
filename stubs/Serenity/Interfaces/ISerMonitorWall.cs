// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor wall of a system.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitorWall
    {
        string Id { get; }
        Task<IList<ISerMonitor>> GetMonitorsAsync();
    }
}
