// Stand-in for the video management server's client SDK (Dranetia.Serenity): an access point (door) held in memory; lock and unlock change its status.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerAccessPoint : SerResourceBase, ISerAccessPoint
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public AccessPointType AccessType { get; set; }
        public DeviceState State { get; set; }
        public IList<AccessStatus> Status { get; set; } = new List<AccessStatus>();

        [JsonIgnore]
        public ISerDevice Device { get; set; }

        public Task<ISerDevice> GetDevice() => Task.FromResult(Device);

        public Task<bool> Lock(int durationInSeconds) => SetStatus(AccessStatus.LOCKED);

        public Task<bool> Unlock(int durationInSeconds) => SetStatus(AccessStatus.UNLOCKED);

        /// <summary>
        /// An offline door cannot be commanded.
        /// </summary>
        private Task<bool> SetStatus(AccessStatus status)
        {
            if (State == DeviceState.Offline)
            {
                return Task.FromResult(false);
            }

            Status = new List<AccessStatus> { status };
            return Task.FromResult(true);
        }
    }
}
