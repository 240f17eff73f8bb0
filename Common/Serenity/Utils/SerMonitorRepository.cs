// Stand-in for the video management server's client SDK (Dranetia.Serenity): the monitors of every connected system, read from each system and kept until refreshed.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerMonitorRepository : ISerMonitorRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;
        /// <summary>
        /// Replaced as a whole so readers of Resources never see a half-filled list; volatile makes
        /// the new list visible to other threads.
        /// </summary>
        private volatile IList<ISerMonitor> _resources = new List<ISerMonitor>();

        public SerMonitorRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        public IEnumerable<ISerMonitor> Resources => _resources;

        /// <summary>
        /// Refresh and GetAll both read every system again; nothing is served from the cached list.
        /// </summary>
        public ObservableResult<ISerMonitor> Refresh() => new ObservableResult<ISerMonitor>(Load());

        public Task<IList<ISerMonitor>> GetAll() => Load();

        public async Task<IList<ISerMonitor>> GetMonitorsAsync(int number)
        {
            // Numbers can repeat across systems, so every match is returned.
            return (await Load()).Where(m => m.Number == number).ToList();
        }

        public async Task<ISerMonitor> GetMonitorByIdAsync(string systemId, string monitorId)
        {
            return (await Load(systemId)).FirstOrDefault(m => m.Id == monitorId);
        }

        public async Task<ISerMonitor> GetMonitorByNumberAsync(string systemId, int number)
        {
            return (await Load(systemId)).FirstOrDefault(m => m.Number == number);
        }

        public async Task<bool> CreateMonitor(ISerSystemInternal system, string workstationId, int monitorNumber, string name, Dranetia.Serenity.Enums.CellLayout layout)
        {
            if (system == null)
            {
                return false;
            }
            var created = await system.AddMonitorAsync(workstationId, monitorNumber, name, layout);
            if (created)
            {
                // The full reload puts the new monitor into Resources.
                await Load();
            }
            return created;
        }

        private async Task<IList<ISerMonitor>> Load(string systemId = null)
        {
            var all = new List<ISerMonitor>();
            // Systems without a monitor manager are skipped instead of failing the whole read.
            foreach (var system in _connectionStore.GetConnectedSystems().Where(s => s.MonitorManager != null && (systemId == null || s.ID == systemId)))
            {
                all.AddRange(await system.MonitorManager.GetMonitorsAsync());
            }
            // Only a full read replaces the cache; reading one system must not drop the other
            // systems' monitors.
            if (systemId == null)
            {
                _resources = all;
            }
            return all;
        }

        internal void Clear() => _resources = new List<ISerMonitor>();
    }
}
