// Stand-in for the video management server's client SDK (Dranetia.Serenity): the devices of every connected system.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDeviceRepository
    {
        IEnumerable<ISerDevice> Resources { get; }
        Task<IList<ISerDevice>> GetUiAndMonitorDevicesAsync(string workstationIp = null, string systemId = null);
    }
}
