// Stand-in for the video management server's client SDK (Dranetia.Serenity): an access point (door) of a system.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAccessPoint
    {
        string ID { get; }
        string Name { get; }
        AccessPointType AccessType { get; }
        DeviceState State { get; }
        IList<AccessStatus> Status { get; }
        Task<ISerDevice> GetDevice();
        Task<bool> Lock(int durationInSeconds);
        Task<bool> Unlock(int durationInSeconds);
    }
}
