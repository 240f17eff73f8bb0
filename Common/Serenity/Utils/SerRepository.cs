// Stand-in for the video management server's client SDK (Dranetia.Serenity): the client's view of every connected system.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Utils
{
    public class SerRepository : ISerRepository
    {
        private readonly SerTagRepository _tags;
        private readonly SerDataSourceRepository _dataSources;
        private readonly SerMonitorRepository _monitors;
        private readonly SerDeviceRepository _devices;

        public SerRepository(ISerenityConnectionStore connectionStore)
        {
            ConnectionStore = connectionStore;
            _tags = new SerTagRepository(connectionStore);
            _dataSources = new SerDataSourceRepository(connectionStore);
            Events = new SerEventRepository(connectionStore);
            Bookmarks = new SerBookmarkRepository(connectionStore);
            _monitors = new SerMonitorRepository(connectionStore);
            Drawings = new SerDrawingRepository(connectionStore);
            _devices = new SerDeviceRepository(connectionStore);
        }

        public ISerenityConnectionStore ConnectionStore { get; }

        public ISerTagRepository Tags => _tags;

        public ISerEventRepository Events { get; }

        public ISerDataSourceRepository DataSources => _dataSources;

        public ISerBookmarkRepository Bookmarks { get; }

        public ISerMonitorRepository Monitors => _monitors;

        public ISerDrawingRepository Drawings { get; }

        public ISerDeviceRepository Devices => _devices;

        public ISerSystem GetSystem(string systemId) => ConnectionStore.GetSystem(systemId);

        public ISerSystem GetSystem(SystemModel site) => ConnectionStore.GetSystem(site);

        public Task<bool> HasAddClientEventPermission(string systemId) => Events.HasAddClientEventPermission(systemId);

        /// <summary>
        /// With no system named, every connected system must allow it.
        /// </summary>
        public async Task<bool> HasAddExportPermission(string systemId = null)
        {
            var systems = systemId == null ? ConnectionStore.GetConnectedSystems() : new List<ISerSystem> { GetSystem(systemId) }.Where(s => s != null).ToList();
            if (!systems.Any())
            {
                return false;
            }
            foreach (var system in systems)
            {
                if (!await system.HasAddExportPermission())
                {
                    return false;
                }
            }
            return true;
        }

        public bool HasPlaybackPermission()
        {
            var systems = ConnectionStore.GetConnectedSystems();
            return systems.Any() && systems.All(s => s.HasPlaybackPermission);
        }

        public string GetAuthToken(string systemId) => GetSystem(systemId)?.SerAuthToken;

        /// <summary>
        /// The exports of every connected system, or those in their trash.
        /// </summary>
        public async Task<IList<ISerExport>> GetExportsAsync(bool trash = false)
        {
            var all = new List<ISerExport>();
            foreach (var system in ConnectionStore.GetConnectedSystems())
            {
                if (trash)
                {
                    all.AddRange((system as Dranetia.Serenity.ISerSystemInternal)?.GetTrashedExports() ?? new List<ISerExport>());
                    continue;
                }
                var exports = await system.GetExportsAsync();
                all.AddRange(exports?.Items ?? new List<ISerExport>());
            }
            return all;
        }

        public Task<ISerExports> GetExportGlobalProperties(string systemId) => GetSystem(systemId)?.GetExportsAsync() ?? Task.FromResult<ISerExports>(null);

        public Task<ISerExportEstimate> GetExportEstimateAsync(ISerEstimateExportRequest estimateExportRequest, string systemId)
        {
            return GetSystem(systemId)?.GetExportEstimateAsync(estimateExportRequest) ?? Task.FromResult<ISerExportEstimate>(null);
        }

        public Task<bool> HasAddExportToPermission(string systemId) => GetSystem(systemId)?.HasAddExportToPermission() ?? Task.FromResult(false);

        public Task<bool> HasAddEstimateExportRequestPermissionAsync(string systemId) =>
            GetSystem(systemId)?.HasAddEstimateExportRequestPermissionAsync() ?? Task.FromResult(false);

        /// <summary>
        /// A collaborative tab is saved on every connected system, so each must allow managing views.
        /// </summary>
        public Task<bool> HasCollabTabPermission() => Task.FromResult(HasManageViewsPermission());

        public bool HasManageViewsPermission()
        {
            var systems = ConnectionStore.GetConnectedSystems();
            return systems.Any() && systems.All(s => s.HasManageViewsPermission);
        }

        public Task<AddExportResultType> AddExport(ISerNewExport serNewExport)
        {
            // A retried export names its system as the origin; one that names none goes to the first connected system, as an export-to does.
            var systemId = serNewExport.SystemId ?? serNewExport.OriginSystemId;
            var system = systemId == null ? ConnectionStore.GetConnectedSystems().FirstOrDefault() : GetSystem(systemId);
            return system?.AddExport(serNewExport) ?? Task.FromResult(AddExportResultType.FailedToCreateExport);
        }

        public Task<AddExportResultType> AddExport(ISerNewExportTo serNewExportTo)
        {
            return ConnectionStore.GetConnectedSystems().FirstOrDefault()?.AddExport(serNewExportTo) ?? Task.FromResult(AddExportResultType.FailedToCreateExport);
        }

        public async Task<IList<ISerTag>> GetAllFolderTags()
        {
            var all = new List<ISerTag>();
            foreach (var system in ConnectionStore.GetConnectedSystems())
            {
                all.AddRange(await system.GetAllFolderTags());
            }
            return all;
        }

        public async Task<List<ISerMember>> GetMembersAsync()
        {
            var all = new List<ISerMember>();
            foreach (var system in ConnectionStore.GetConnectedSystems())
            {
                all.AddRange(await system.GetMembersAsync());
            }
            return all;
        }

        public async Task<IList<ISerMonitorWalls>> GetMonitorWallsAsync()
        {
            var all = new List<ISerMonitorWalls>();
            foreach (var system in ConnectionStore.GetConnectedSystems())
            {
                var walls = await system.GetMonitorWallsAsync();
                if (walls != null)
                {
                    all.Add(walls);
                }
            }
            return all;
        }

        public void ClearData()
        {
            _tags.Clear();
            _dataSources.Clear();
            _monitors.Clear();
            _devices.Clear();
        }
    }
}
