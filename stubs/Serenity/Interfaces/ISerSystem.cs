// Stand-in for the video management server's client SDK (Dranetia.Serenity): a system (site) as seen by the signed-in user.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSystem : IDisposable
    {
        string ID { get; }
        string Name { get; set; }
        string UserName { get; }
        bool IsLicensed { get; }
        string SerAuthToken { get; }
        string SerBaseURI { get; }
        int SerBasePort { get; }
        bool SerBaseSSL { get; }
        bool HasDeviceLink { get; }
        bool HasManageViewsPermission { get; }
        bool HasEventsPermission { get; }
        IEventManager EventManager { get; }

        Task<ISerUser> GetUserAsync();
        Task<ISerLicense> GetLicenseAsync();
        Task<bool> HasManageLicensePermission();
        Task<bool> HasAddDevicePermission();
        Task<DateTimeOffset?> GetServerTimeAsync();
        Task<ISerConfig> GetConfigAsync();
        Task<ISerConfigVxCluster> GetConfigVxClusterAsync();
        Task<ISerSchedules> GetSchedulesAsync();
        Task<ISerReports> GetReportsAsync();
        Task<IList<ISerDrawing>> GetDrawingsAsync(PageCallback<ISerDrawing> pageCallback = null, IDictionary<string, string> queryParams = null);
        Task<IEnumerable<ISerDataSource>> GetDataSourcesByIdsAsync(IEnumerable<string> ids, Func<PageData<ISerDataSource>, bool> pageCallback = null);
        Task<IList<ISerDevice>> GetDevicesAsync(string deviceID = null, DeviceType? typeFilter = null, DeviceEmbedOptions embedOptions = DeviceEmbedOptions.None,
            Func<PageData<ISerDevice>, bool> pageCallback = null, int pageSize = 100, IList<string> tags = null, IList<ISerTag> allTags = null, bool queryBySystemID = false);
        Task<IList<ISerDevice>> GetUIAndMonitorDevicesAsync(string workstationIp = null, bool forceReload = false);
        Task<ISerDevice> GetSystemDeviceAsync();
        Task<IList<ISerSituation>> GetSituations(Func<PageData<ISerSituation>, bool> pageCallback = null, string situationType = null);
        Task<IList<ISerSituation>> GetSituationsWithDataSourceIdAsync(bool forceReload = false);
        Task<IList<ISerTag>> GetAllFolderTags();
        Task<IList<ISerTag>> GetAllNonFolderTags();
        Task<bool> HasAddClientEventPermission();
        Task<bool> AddClientEvent(ISerNewEvent newEvent);
        Task<bool> AddClientEvent2(ISerNewEvent newEvent);
        bool HasPlaybackPermission { get; }
        ISerBookmarkManager BookmarkManager { get; }
        ISerMonitorManager MonitorManager { get; }
        bool HasManageExportsPermission();
        Task<bool> HasAddExportPermission();
        Task<bool> HasAddExportToPermission();
        Task<bool> HasAddEstimateExportRequestPermissionAsync();
        Task<ISerExports> GetExportsAsync();
        Task<ISerExportEstimate> GetExportEstimateAsync(ISerEstimateExportRequest estimateExportRequest);
        Task<AddExportResultType> AddExport(ISerNewExport serNewExport);
        Task<AddExportResultType> AddExport(ISerNewExportTo serNewExportTo);
        Task<SerenityResponse> AddDevice(ISerNewDevice newDevice);
        Task<IList<ISerDataSource>> GetAllDataSourcesAsync(Func<PageData<ISerDataSource>, bool> pageCallback = null);
        Task<ISerDataSource> GetDataSourceAsync(string id);
        Task<List<ISerUser>> GetUsersAsync();
        Task<List<ISerMember>> GetMembersAsync();
        Task<ISerMonitor> GetSerMonitorAsync(string id);
        Task<ISerMonitorWalls> GetMonitorWallsAsync();
        Task<ISerDataObjects> GetSerDataObjectsAsync();
        Task<IList<ISerEvent>> GetRetroactiveWebSocketEvents(int maxEvents, DateTime? searchStartTime = null);
        Task<ISerDataObjects> GetSerDataObjectsAsync(string clientType, bool create = false);
    }
}
