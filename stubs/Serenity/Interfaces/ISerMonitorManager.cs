// Stand-in for the video management server's client SDK (Dranetia.Serenity): the monitors of a system.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitorManager
    {
        Task<IList<ISerMonitor>> GetMonitorsAsync();
    }
}
