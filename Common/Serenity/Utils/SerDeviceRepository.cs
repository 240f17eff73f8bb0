// Stand-in for the video management server's client SDK (Dranetia.Serenity): the devices of every connected system, read from each system.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerDeviceRepository : ISerDeviceRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;
        private volatile IList<ISerDevice> _resources = new List<ISerDevice>();

        public SerDeviceRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        /// <summary>
        /// The devices last read from the connected systems.
        /// </summary>
        public IEnumerable<ISerDevice> Resources => _resources;

        /// <summary>
        /// The workstation and monitor devices of one system, or of all when none is named.
        /// </summary>
        public async Task<IList<ISerDevice>> GetUiAndMonitorDevicesAsync(string workstationIp = null, string systemId = null)
        {
            var all = new List<ISerDevice>();
            foreach (var system in _connectionStore.GetConnectedSystems().Where(s => systemId == null || s.ID == systemId))
            {
                all.AddRange(await system.GetUIAndMonitorDevicesAsync(workstationIp));
            }
            if (systemId == null && workstationIp == null)
            {
                _resources = all;
            }
            return all;
        }

        internal void Clear() => _resources = new List<ISerDevice>();
    }
}
