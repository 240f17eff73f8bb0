/*
 * Implements the system interface entirely in memory, so the UI can run against a system object
 * that never contacts a server. Subclasses pass an identifier and one user to the protected
 * constructor. That user is the only shared state: it backs the user name, the single-user list
 * and the per-user lookup of locally stored data objects. Permission queries return fixed flags.
 * Most queries for devices, events, roles, situations and similar resources return empty
 * collections, null or false instead of fetching anything. Apart from construction no call order
 * is needed, though Name stays null until a caller assigns it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NSubstitute;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.UI.Util.LocalDataObjects;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Abstract, so only a subclass can be created, through the protected constructor. Resource
    /// behaviour comes from ModifiableResource, and every system operation is answered locally by
    /// the members below.
    /// </summary>
    public abstract class VirtualSystem : ModifiableResource, ISerSystem
    {
        /// <summary>
        /// The single user this system represents. UserName, GetUserAsync, _userList and the
        /// per-client data object lookup all read this same object, so they always agree on which
        /// user is signed in.
        /// </summary>
        private readonly ISerUser _virtualUser;
        /// <summary>
        /// Built once in the constructor with the virtual user as its only element. GetUsersAsync
        /// hands out this same list instance on every call, so any caller that adds or removes
        /// entries changes what later callers receive.
        /// </summary>
        private readonly List<ISerUser> _userList;

        /// <summary>
        /// Neither argument is checked. A null virtualUser is stored as is and placed in the user
        /// list, and the first read of its Name, through UserName or the three-argument
        /// GetSerDataObjectsAsync, throws NullReferenceException.
        /// </summary>
        protected VirtualSystem(string id, ISerUser virtualUser)
        {

            // ID is a get-only auto-property, so the constructor is the only place it can be
            // assigned. It stays fixed for the life of the object.
            ID = id;
            _virtualUser = virtualUser;
            // Created after _virtualUser is assigned so the list holds the same user object. For
            // example, a user named "guest" makes GetUsersAsync return a one-element list whose
            // entry is that same instance.
            _userList = new List<ISerUser> { _virtualUser };
            
            // we need to set something in EVENT MANAGER for remote clients.
            // the virtual systems is always passed as the endpoint for event manager so it needs to be set
            EventManager = Substitute.For<IEventManager>();
        }
        /// <summary>
        /// The bookmark and monitor managers, and the data source, event and member collections,
        /// all come back as null rather than as empty objects. Code that reads them from this
        /// system has to test for null before using the result.
        /// </summary>
        public ISerBookmarkManager BookmarkManager => null;

        /// <summary>
        /// Tag management is switched off, in line with the false management permissions further
        /// down.
        /// </summary>
        public bool CanManageTags => false;

        public IAsyncCollection<ISerDataSource> DataSources => null;

        public IAsyncCollection<ISerEvent> Events => null;

        public AsyncVirtualizingCollection<ISerExport> Exports => throw new System.NotImplementedException();

        /// <summary>
        /// Get-only, so the substitute assigned in the constructor is the only value it ever holds.
        /// Calls on an NSubstitute substitute are accepted without error and return its default
        /// values.
        /// </summary>
        public IEventManager EventManager { get; }

        /// <summary>
        /// Among the fixed boolean flags, only event viewing, playback and the licence check report
        /// true. Every Has...Manage flag in this block reports false, so UI gated on those flags
        /// stays unavailable for this system.
        /// </summary>
        public bool HasEventsPermission => true;

        public bool HasManageUserPermission => false;

        public bool HasManageLicensePermission => false;

        public bool HasManageDevicePermission => false;

        public bool HasManageRulesPermission => false;

        public bool HasManageMonitorWallsPermission => false;

        public bool HasManageAnalyticSessionsPermission => false;

        public bool HasManageRolesPermission => false;

        public bool HasManageRecordingPermission => false;

        public bool HasManageViewsPermission => false;

        public bool HasPlaybackPermission => true;

        public bool HasConfigPermission => false;

        public bool HasAggregationPermission => false;

        public bool HasManageMapsPermission => false;

        /// <summary>
        /// Reports a licensed system without ever consulting a licence.
        /// </summary>
        public bool IsLicensed => true;

        public AsyncVirtualizingCollection<ISerMember> Members => null;

        public ISerMonitorManager MonitorManager => null;

        public string ID { get; }
        /// <summary>
        /// Has no initial value, so it is null until a caller or subclass assigns it. ID, by
        /// contrast, is fixed at construction.
        /// </summary>
        public string Name { get; set; }

        public string SerAuthToken => throw new System.NotImplementedException();

        public int SerBasePort => throw new System.NotImplementedException();

        public bool SerBaseSSL => throw new System.NotImplementedException();

        public string SerBaseURI => throw new System.NotImplementedException();

        /// <summary>
        /// Read from the user object on every access rather than copied at construction. A later
        /// change to the user's Name therefore shows up here immediately.
        /// </summary>
        public string UserName => _virtualUser.Name;

        public string Version => throw new System.NotImplementedException();

        public bool HasClusterConfigPermission => throw new System.NotImplementedException();

        public bool HasDeviceLink => throw new System.NotImplementedException();

        public bool HasManageFilesPermission => throw new System.NotImplementedException();

        public Task<bool> HasAdminPermission()
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> HasAddRolePermission()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Both event-adding methods ignore the event and report false through an already completed
        /// task. Nothing is recorded, so a later event query still returns an empty list.
        /// </summary>
        public Task<bool> AddClientEvent(ISerNewEvent newEvent)
        {
            return Task.FromResult(false);
        }

        public Task<bool> AddClientEvent2(ISerNewEvent newEvent)
        {
            return Task.FromResult(false);
        }

        public Task<SerenityResponse> AddDevice(ISerNewDevice newDevice)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerSchedule>> GetSchedulesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerSchedule> GetScheduleByNameAsync(string scheduleName, string scheduleId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerSchedules> GetSchedulesLinksAsync()
        {
            throw new System.NotImplementedException();
        }
        public Task<AddExportResultType> AddExport(ISerNewExport serNewExport)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRole> GetRoleByNameAsync(string roleName)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Nothing is released here. The list, the user and the substitute event manager are left
        /// to the garbage collector, and calling Dispose more than once has no effect.
        /// </summary>
        public void Dispose()
        {
        }

        public Task<bool> DoesUIOrMonitorDeviceAlreadyExist(string workstationName)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDataSource>> GetAllDataSourcesAsync(System.Func<PageData<ISerDataSource>, bool> pageCallback = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDataSource>> GetAllDataSourcesAsync(string dataSourceId = null, bool embedStorageDetails = false, IList<string> tags = null, System.Func<PageData<ISerDataSource>, bool> pageCallback = null, int pageSize = 100, IList<ISerTag> allTags = null, bool restrictAggregatedDevices = true, string type = null, bool refresh = true, bool commissionedOnly = false)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDevice>> GetDevicesAsync(string deviceID = null, DeviceType? typeFilter = null, DeviceEmbedOptions embedOptions = DeviceEmbedOptions.None, System.Func<PageData<ISerDevice>, bool> pageCallback = null, int pageSize = 100, IList<string> tags = null, IList<ISerTag> allTags = null, bool queryBySystemID = false)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerClip>> GetClipsAsync(ClipType type, System.DateTime startTime, System.DateTime endTime, string dataSourceID)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerConfigVxCluster> GetConfigVxClusterAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerConfigBookmark> GetConfigBookmarkAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerDataSource> GetDataSourceAsync(string id)
        {
            throw new System.NotImplementedException();
        }

        public Task<List<ISerTag>> GetDataSourceTags(ISerDataSource datasource)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDataStorage>> GetDataStoragesAsync(string dataStorageId = null, bool includeEdge = false, bool restrictAggregatedDevices = false)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns a new empty list on every call, whatever tags are passed, so callers may modify
        /// their copy freely.
        /// </summary>
        public Task<List<ISerDevice>> GetDevicesByTagAsync(IList<string> tags, IList<ISerTag> allTags)
        {
            return Task.FromResult(new List<ISerDevice>());
        }

        public Task<ISerLicense> GetLicenseAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMembers> GetMembersLinksAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<List<ISerMember>> GetMembersAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMember> GetMemberByIdAsync(string memberId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMember> GetMemberByHostAsync(string hostAddress, int hostPort)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Both retroactive event queries ignore maxEvents and the start time and return a new
        /// empty list. The cast is needed because Task.FromResult would otherwise produce a task of
        /// List instead of IList.
        /// </summary>
        public Task<IList<ISerEvent>> GetRetroactiveClientPushWebSocketEvents(int maxEvents, System.DateTime searchStartTime)
        {
            return Task.FromResult((IList<ISerEvent>) new List<ISerEvent>());
        }

        public Task<IList<ISerEvent>> GetRetroactiveWebSocketEvents(int maxEvents, System.DateTime? searchStartTime = null)
        {
            return Task.FromResult((IList<ISerEvent>) new List<ISerEvent>());
        }

        /// <summary>
        /// The query parameters are not read, so every role search finds nothing.
        /// </summary>
        public Task<List<ISerRole>> GetRolesAsync(System.Collections.Generic.IDictionary<string, string> queryParams)
        {
            return Task.FromResult(new List<ISerRole>());
        }

        /// <summary>
        /// Not declared async, so any exception thrown by LocalDataObjectFile.GetDataObjects
        /// escapes directly from this call instead of being stored in a faulted task.
        /// </summary>
        public Task<ISerDataObjects> GetSerDataObjectsAsync()
        {
            return Task.FromResult<ISerDataObjects>(LocalDataObjectFile.GetDataObjects());
        }

        /// <summary>
        /// Passes clientType, create and the virtual user's name straight through, so the data
        /// objects are looked up for that user. Because this overload is async, an exception from
        /// the lookup surfaces when the task is awaited. The await on an already completed task
        /// adds no real asynchrony.
        /// </summary>
        public async Task<ISerDataObjects> GetSerDataObjectsAsync(string clientType, bool create)
        {
            return await Task.FromResult<ISerDataObjects>(LocalDataObjectFile.GetDataObjects(clientType, create, _virtualUser.Name));
        }

        /// <summary>
        /// Both notifier overloads ignore their arguments and return a completed task whose result
        /// is null. Callers must handle a missing notifier.
        /// </summary>
        public Task<ISerEventNotifier> GetSerEventNotifierAsync(ISet<string> desiredSituations)
        {
            return Task.FromResult<ISerEventNotifier>(null);
        }

        public Task<ISerEventNotifier> GetSerEventNotifierAsync(bool userNotifications, bool allEvents)
        {
            return Task.FromResult<ISerEventNotifier>(null);
        }

        /// <summary>
        /// The situation queries and the UI and monitor device query below ignore their parameters
        /// and return new empty lists, never null.
        /// </summary>
        public Task<IList<ISerSituation>> GetSituationsAsync(IDictionary<string, string> queryParams = null, bool forceReload = false)
        {
            return Task.FromResult((IList<ISerSituation>)new List<ISerSituation>());
        }

        public Task<IList<ISerSituation>> GetSituations(System.Func<PageData<ISerSituation>, bool> pageCallback = null, string situationType = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerSituation>> GetSituationsWithDataSourceIdAsync(bool forceReload = false)
        {
            return Task.FromResult((IList<ISerSituation>) new List<ISerSituation>());
        }

        public Task<IList<ISerDevice>> GetUIAndMonitorDevicesAsync(string workstationIp = null, bool ignoreSystemID = false)
        {
            return Task.FromResult((IList<ISerDevice>) new List<ISerDevice>());
        }

        /// <summary>
        /// Returns the constructor's user object itself, the same one exposed through UserName and
        /// the user list.
        /// </summary>
        public Task<ISerUser> GetUserAsync()
        {
            return Task.FromResult(_virtualUser);
        }

        /// <summary>
        /// Hands out the shared _userList instance rather than a copy; see the field comment for
        /// what that implies.
        /// </summary>
        public Task<List<ISerUser>> GetUsersAsync()
        {
            return Task.FromResult(_userList);
        }

        /// <summary>
        /// Returns a new empty list instead of filtering _userList, so a parameter search finds
        /// nothing even when it would match the virtual user.
        /// </summary>
        public Task<List<ISerUser>> GetUsersByParamsAsync(System.Collections.Generic.IDictionary<string, string> queryParams)
        {
            return Task.FromResult(new List<ISerUser>());
        }

        /// <summary>
        /// Client event, device and export creation are all refused here, which matches
        /// AddClientEvent returning false.
        /// </summary>
        public Task<bool> HasAddClientEventPermission()
        {
            return Task.FromResult(false);
        }

        public Task<bool> HasAddDevicePermission()
        {
            return Task.FromResult(false);
        }

        public Task<bool> HasAddExportPermission()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// The one permission that answers synchronously, and it returns true even though
        /// HasAddExportPermission reports false.
        /// </summary>
        public bool HasManageExportsPermission()
        {
            return true;
        }

        /// <summary>
        /// Returns null rather than an empty users object, unlike GetUsersAsync, which returns the
        /// one-user list.
        /// </summary>
        public Task<ISerUsers> GetSerUsersAsync()
        {
            return Task.FromResult<ISerUsers>(null);
        }

        public Task<ISerNotifications> GetAllNotifications()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerSituations> GetSerSituationsAsync(int pageSize = 0)
        {
            throw new System.NotImplementedException();
        }

        public Task<List<ISerUser>> GetUsersWithUserAccountandRolesEmbeddedAsync(System.Func<PageData<ISerUser>, bool> pageCallback)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerUser> GetUsersByNameAsync(string userName, bool includeRoleDetails = false)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// This version differs from the public GetSchedulesAsync only in its return type, so it
        /// can exist only as an explicit interface implementation and is reached only through an
        /// ISerSystem reference.
        /// </summary>
        Task<ISerSchedules> ISerSystem.GetSchedulesAsync()
        {
            throw new System.NotImplementedException();
        }

        Task<ISerConfig> ISerSystem.GetConfigAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<int> GetMembersCountAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRoles> GetRolesLinksAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> HasAddUserPermission()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The class already has a property named HasManageLicensePermission, so this same-named
        /// interface method is implemented explicitly. Through ISerSystem it returns false,
        /// agreeing with the property.
        /// </summary>
        Task<bool> ISerSystem.HasManageLicensePermission()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// There is no backing device for this system, so callers get null rather than a device
        /// object.
        /// </summary>
        public Task<ISerDevice> GetSystemDeviceAsync()
        {
            return Task.FromResult<ISerDevice>(null);
        }

        public Task<ISerRole> GetRoleById(string roleId)
        {
            throw new System.NotImplementedException();
        }

        public Task<List<ISerRole>> GetRolesWithPrivilegesAsync(System.Func<PageData<ISerRole>, bool> pageCallback = null, string roleId = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDevice>> GetAllDevicesAsync(string deviceID = null, DeviceType? typeFilter = null, DeviceEmbedOptions embedOptions = DeviceEmbedOptions.None, System.Func<PageData<ISerDevice>, bool> pageCallback = null, int pageSize = 100, IList<string> tags = null, IList<ISerTag> allTags = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDrawing>> GetAllDrawingsAsync(System.Func<PageData<ISerDrawing>, bool> pageCallback = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerNotifications> GetAllNotifications(bool includeContent = true)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerSituation>> GetSituations(System.Func<PageData<ISerSituation>, bool> pageCallback = null, string situationType = null, bool embedNotification = false, string sourceDeviceId = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<List<ISerUser>> GetUsersWithUserAccountandRolesEmbeddedAsync(PageCallback<ISerUser> pageCallback)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerTag>> GetAllFolderTags()
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerTag>> GetAllNonFolderTags()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerTimeTables> GetTimeTablesLinksAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerTimeTables> GetTimeTablesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerTimeTable> GetTimeTableByIdAsync(string timeTableId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRules> GetRulesLinksAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMonitorWalls> GetMonitorWallsAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMonitorWalls> GetMonitorWallsLinksAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<List<ISerAnalyticSession>> GetAnalyticSessionsAsync(string deviceId = null, string dataSourceId = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerAnalyticSessions> GetAnalyticSessionsLinksAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRules> GetRulesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRule> GetRuleByIdAsync(string ruleId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMonitorWall> GetMonitorWallByIdAsync(string monitorWallId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerAnalyticSession> GetAnalyticSessionByIdAsync(string analyticSessionId)
        {
            throw new System.NotImplementedException();
        }

        public Task<System.Collections.Generic.IEnumerable<ISerDataSource>> GetDataSourcesByDataSourceNumbersAsync(System.Collections.Generic.IEnumerable<int> dataSourceNumbers, System.Func<PageData<ISerDataSource>, bool> pageCallback = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDrawing>> GetDrawingsAsync(PageCallback<ISerDrawing> pageCallback = null, IDictionary<string, string> queryParams = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDrawing>> GetValidDrawingsAsync(PageCallback<ISerDrawing> pageCallback = null, IDictionary<string, string> queryParams = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerDrawings> GetEmptyDrawingsCollection()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRelayOutputs> GetSerRelayOutputs()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerAlarmInputs> GetSerAlarmInputs(bool refresh = false, System.Func<PageData<ISerAlarmInput>, bool> pageCallback = null, IDictionary<string, string> queryParams = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerDrivers> GetSerDrivers()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Uses the local machine's clock, read at the moment of the call, as the server time. Two
        /// calls a second apart return values a second apart, and the result is never null.
        /// </summary>
        public Task<System.DateTimeOffset?> GetServerTimeAsync()
        {
            return Task.FromResult<System.DateTimeOffset?>(System.DateTimeOffset.UtcNow);
        }

        public Task<IList<ISerTag>> GetResourceTags(string resourceId)
        {
            throw new System.NotImplementedException();
        }

        public Task<int> GetDataSourcesCountAsync(IDictionary<string, string> queryParams, bool includeAggregatedSources = false)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerRelayOutput> GetSerRelayOutputAsync(string id, bool forceRefresh = false)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerAlarmInput> GetSerAlarmInputAsync(string id, bool forceRefresh = false)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerMonitor> GetSerMonitorAsync(string id)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerAccessPoint> GetAccessPointAsync(string id, bool forceRefresh)
        {
            throw new System.NotImplementedException();
        }

        public Task<AddExportResultType> AddExport(ISerNewExportTo serNewExportTo)
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> HasAddExportToPermission()
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> HasGetEstimatePermission()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns an empty sequence whatever ids are passed, so looking up an id known elsewhere
        /// finds nothing here. The page callback is never invoked.
        /// </summary>
        public Task<System.Collections.Generic.IEnumerable<ISerDataSource>> GetDataSourcesByIdsAsync(System.Collections.Generic.IEnumerable<string> ids, System.Func<PageData<ISerDataSource>, bool> pageCallback = null)
        {
            return Task.FromResult(System.Linq.Enumerable.Empty<ISerDataSource>());
        }

        public Task<ISerExports> GetExportsAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> HasAddEstimateExportRequestPermissionAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerExportEstimate> GetExportEstimateAsync(ISerEstimateExportRequest estimateExportRequest)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerConfigEvent> GetEventConfig()
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDevice>> GetDevicesByParams(System.Collections.Generic.Dictionary<string, string> queryParams)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDataSource>> GetDataSourcesByParams(System.Collections.Generic.Dictionary<string, string> queryParams)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerDataSource>> GetDataSourcesWithAnalyticConfigsAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerReportTemplate>> GetReportTemplatesAsync(string nameFilter = null, System.Func<PageData<ISerReportTemplate>, bool> pageCallback = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerReportTemplate>> GetAvailableReportTemplatesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerReport>> GetReportsAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerReportTemplates> GetReportTemplatesAsync(string nameFilter = null)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The public GetReportsAsync returns a list of reports, while this one returns
        /// ISerReports. Both share one name, so this one is implemented explicitly and is reached
        /// only through ISerSystem.
        /// </summary>
        Task<ISerReports> ISerSystem.GetReportsAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerDiscovery> GetDiscovery()
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<ISerFile>> GetFilesAsync(string nameFilter = null)
        {
            throw new System.NotImplementedException();
        }

        public Task<ISerFiles> GetSerFilesAsync()
        {
            throw new System.NotImplementedException();
        }
    }
}
