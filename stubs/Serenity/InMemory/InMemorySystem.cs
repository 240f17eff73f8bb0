// Stand-in for the video management server's client SDK (Dranetia.Serenity): one signed-in user's view of an in-memory system; its answers are computed from what the system holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;

namespace Dranetia.Serenity.InMemory
{
    public class InMemorySystem : ISerSystemInternal, IEventManager, ISerBookmarkManager, ISerMonitorManager
    {
        private readonly SerSystemData _data;
        private readonly SerUser _user;

        /// <summary>
        /// The workstation the session was opened from; the changes it makes are marked with it.
        /// </summary>
        private readonly string _workstationId;

        public InMemorySystem(SerSystemData data, SerUser user, string address, bool useSsl, string authToken, string workstationId = null)
        {
            _data = data;
            _user = user;
            _workstationId = workstationId;
            SerBaseURI = address;
            SerBaseSSL = useSsl;
            SerAuthToken = authToken;
            foreach (var tag in _data.Tags)
            {
                tag.System = _data;
            }
            foreach (var bookmark in _data.Bookmarks)
            {
                bookmark.System = _data;
            }
            foreach (var heldUser in _data.Users)
            {
                heldUser.System = _data;
            }
            foreach (var dataObject in _data.DataObjects)
            {
                dataObject.System = _data;
            }
        }

        public string ID => _data.Id;
        public string Name
        {
            get => _data.Name;
            set => _data.Name = value;
        }
        public string UserName => _user.Name;
        public bool IsLicensed => false;
        public string SerAuthToken { get; }
        public string SerBaseURI { get; }
        public int SerBasePort => _data.Port;
        public bool SerBaseSSL { get; }
        public bool HasDeviceLink => false;
        public bool HasManageViewsPermission => _user.HasAdministratorRole;
        public IEventManager EventManager => this;

        public Task<ISerUser> GetUserAsync() => Task.FromResult<ISerUser>(_user);

        public Task<ISerLicense> GetLicenseAsync() => Task.FromResult<ISerLicense>(new SerLicense());

        public Task<bool> HasManageLicensePermission() => Task.FromResult(false);

        public Task<bool> HasAddDevicePermission() => Task.FromResult(_user.HasAdministratorRole);

        public Task<DateTimeOffset?> GetServerTimeAsync() => Task.FromResult<DateTimeOffset?>(DateTimeOffset.UtcNow);

        public Task<ISerConfig> GetConfigAsync() => Task.FromResult<ISerConfig>(null);

        public Task<ISerConfigVxCluster> GetConfigVxClusterAsync() => Task.FromResult<ISerConfigVxCluster>(null);

        public Task<ISerSchedules> GetSchedulesAsync() => Task.FromResult<ISerSchedules>(null);

        public Task<ISerReports> GetReportsAsync() => Task.FromResult<ISerReports>(null);

        /// <summary>
        /// The maps of this system; the query may ask for those holding a resource ("resource_id").
        /// </summary>
        public Task<IList<ISerDrawing>> GetDrawingsAsync(PageCallback<ISerDrawing> pageCallback = null, IDictionary<string, string> queryParams = null)
        {
            string resourceId = null;
            queryParams?.TryGetValue("resource_id", out resourceId);
            IList<ISerDrawing> drawings;
            lock (_data.Drawings)
            {
                foreach (var drawing in _data.Drawings)
                {
                    drawing.System = _data;
                }
                drawings = _data.Drawings.Where(d => resourceId == null || d.ResourceIds.Contains(resourceId)).ToList<ISerDrawing>();
            }
            pageCallback?.Invoke(new PageData<ISerDrawing>(drawings, drawings.Count, drawings.Count));
            return Task.FromResult(drawings);
        }

        public Task<IEnumerable<ISerDataSource>> GetDataSourcesByIdsAsync(IEnumerable<string> ids, Func<PageData<ISerDataSource>, bool> pageCallback = null)
        {
            var wanted = new HashSet<string>(ids ?? Enumerable.Empty<string>());
            lock (_data.DataSources)
            {
                return Task.FromResult<IEnumerable<ISerDataSource>>(_data.DataSources.Where(d => wanted.Contains(d.ID))
                    .Select(d => (ISerDataSource)new InMemoryDataSource(d, _data) { User = _user }).ToList());
            }
        }

        public Task<IList<ISerDevice>> GetDevicesAsync(string deviceID = null, DeviceType? typeFilter = null, DeviceEmbedOptions embedOptions = DeviceEmbedOptions.None,
            Func<PageData<ISerDevice>, bool> pageCallback = null, int pageSize = 100, IList<string> tags = null, IList<ISerTag> allTags = null, bool queryBySystemID = false)
        {
            return Task.FromResult(Devices(d => (deviceID == null || d.Id == deviceID) && (typeFilter == null || d.DeviceType == typeFilter)));
        }

        /// <summary>
        /// The workstation and monitor devices, of the given address when one is given.
        /// </summary>
        public Task<IList<ISerDevice>> GetUIAndMonitorDevicesAsync(string workstationIp = null, bool forceReload = false)
        {
            return Task.FromResult(Devices(d => (d.DeviceType == DeviceType.Uiclient || d.DeviceType == DeviceType.Monitor) && (workstationIp == null || d.Ip == workstationIp)));
        }

        /// <summary>
        /// The device that stands for the system itself (its id is the system's).
        /// </summary>
        public Task<ISerDevice> GetSystemDeviceAsync() => Task.FromResult(Devices(d => d.Id == _data.Id).FirstOrDefault());

        private IList<ISerDevice> Devices(Func<SerDevice, bool> match)
        {
            lock (_data.Devices)
            {
                foreach (var device in _data.Devices)
                {
                    device.System = _data;
                }
                return _data.Devices.Where(match).ToList<ISerDevice>();
            }
        }

        public Task<IList<ISerSituation>> GetSituations(Func<PageData<ISerSituation>, bool> pageCallback = null, string situationType = null)
        {
            lock (_data.Situations)
            {
                return Task.FromResult<IList<ISerSituation>>(_data.Situations.Where(s => situationType == null || s.SituationType == situationType).ToList<ISerSituation>());
            }
        }

        public Task<IList<ISerSituation>> GetSituationsWithDataSourceIdAsync(bool forceReload = false)
        {
            lock (_data.Situations)
            {
                return Task.FromResult<IList<ISerSituation>>(_data.Situations.Where(s => !string.IsNullOrEmpty(s.SourceDeviceId)).ToList<ISerSituation>());
            }
        }

        /// <summary>
        /// The events of this system at or after the given time, newest first.
        /// </summary>
        public Task<IList<ISerEvent>> GetRetroactiveWebSocketEvents(int maxEvents, DateTime? searchStartTime = null)
        {
            return Task.FromResult(EventsSince(searchStartTime, e => true, maxEvents));
        }

        public Task<IList<ISerEvent>> GetRetroactiveClientPushWebSocketEvents(int maxEvents, DateTime searchStartTime)
        {
            return Task.FromResult(EventsSince(searchStartTime, e => e.IsClientPushEvent() || e.IsClientPushAckEvent(), maxEvents));
        }

        public Task<ISerEvent> GetEventAsync(string eventId)
        {
            lock (_data.Events)
            {
                return Task.FromResult<ISerEvent>(_data.Events.FirstOrDefault(e => e.ID == eventId));
            }
        }

        private IList<ISerEvent> EventsSince(DateTime? since, Func<ISerEvent, bool> match, int maxEvents)
        {
            lock (_data.Events)
            {
                foreach (var serEvent in _data.Events.Where(e => e.System == null))
                {
                    serEvent.System = _data;
                }
                return _data.Events
                    .Where(e => match(e) && (since == null || !DateTime.TryParse(e.Time, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var t) ||
                                             t >= since.Value.ToUniversalTime()))
                    .OrderByDescending(e => e.Time)
                    .Take(maxEvents)
                    .ToList<ISerEvent>();
            }
        }

        /// <summary>
        /// The folder tags this system holds now: a saved tag is listed, a deleted one is gone.
        /// </summary>
        public Task<IList<ISerTag>> GetAllFolderTags() => GetTags(true);

        public Task<IList<ISerTag>> GetAllNonFolderTags() => GetTags(false);

        private Task<IList<ISerTag>> GetTags(bool folder)
        {
            lock (_data.Tags)
            {
                var tags = _data.Tags.Where(t => t.Folder == folder).ToList();
                tags.ForEach(t => t.SessionUser = _user);
                return Task.FromResult<IList<ISerTag>>(tags.ToList<ISerTag>());
            }
        }

        /// <summary>
        /// A new, not yet saved tag of this system owned by the signed-in user.
        /// </summary>
        public ISerTag NewTag(string name, bool folder, string parentId = null)
        {
            return new SerTag { Name = name, Folder = folder, ParentId = parentId, OwnerUPN = _user.UPN, System = _data };
        }

        public Task<bool> HasAddClientEventPermission() => Task.FromResult(true);

        public Task<bool> AddClientEvent(ISerNewEvent newEvent) => AddClientEvent2(newEvent);

        /// <summary>
        /// Keeps the posted event, and makes it an event of the system that every client reads; an
        /// event whose situation asks to be notified waits for acknowledgement.
        /// </summary>
        public Task<bool> AddClientEvent2(ISerNewEvent newEvent)
        {
            if (newEvent == null || string.IsNullOrEmpty(newEvent.SituationType))
            {
                return Task.FromResult(false);
            }
            var situation = _data.Situations.FirstOrDefault(s => s.SituationType == newEvent.SituationType);
            var serEvent = new SerEvent
            {
                ID = Guid.NewGuid().ToString(),
                Situation_Type = newEvent.SituationType,
                Source_Device_ID = newEvent.SourceDeviceID,
                Source_Client_ID = newEvent.SourceDeviceID,
                Source_User_Name = newEvent.SourceUserName,
                Time = newEvent.Time.ToUniversalTime().ToString("o"),
                Ack_State = situation?.Notify == true ? SerEvent.ACK_NEEDED : SerEvent.NO_ACK_NEEDED,
                Audible_Notify = situation?.AudibleNotify,
                Properties = new Dictionary<string, object>(newEvent.Properties ?? new Dictionary<string, object>()),
                System = _data,
                User = _user
            };
            lock (_data.ClientEvents)
            {
                _data.ClientEvents.Add(newEvent);
            }
            lock (_data.Events)
            {
                _data.Events.Add(serEvent);
            }
            return Task.FromResult(true);
        }

        public bool HasPlaybackPermission => true;

        public bool HasEventsPermission => true;

        public ISerBookmarkManager BookmarkManager => this;

        public ISerMonitorManager MonitorManager => this;

        /// <summary>
        /// Adds a monitor of the device; a monitor number is unique in a system.
        /// </summary>
        public Task<bool> AddMonitorAsync(string deviceId, int number, string name, CellLayout layout)
        {
            lock (_data.Monitors)
            {
                if (_data.Monitors.Any(m => m.Number == number))
                {
                    throw new NonUniqueSerPropertyException(nameof(ISerMonitor.Number), number);
                }
                _data.Monitors.Add(new SerMonitor
                {
                    Id = Guid.NewGuid().ToString(),
                    Number = number,
                    Name = name,
                    DeviceId = deviceId,
                    Layout = layout,
                    System = _data
                });
            }
            return Task.FromResult(true);
        }

        public async Task<IList<ISerMonitor>> GetMonitorsAsync()
        {
            List<SerMonitor> monitors;
            lock (_data.Monitors)
            {
                monitors = _data.Monitors.ToList();
            }
            foreach (var monitor in monitors)
            {
                monitor.System = _data;
                monitor.User = _user;
                monitor.WorkstationId = _workstationId;
                await monitor.RefreshCells();
            }
            return monitors.ToList<ISerMonitor>();
        }

        public bool HasManageExportsPermission() => _user.HasAdministratorRole;

        public Task<bool> HasAddExportPermission() => Task.FromResult(true);

        public Task<bool> HasAddExportToPermission() => Task.FromResult(true);

        public Task<bool> HasAddEstimateExportRequestPermissionAsync() => Task.FromResult(true);

        /// <summary>
        /// The size (KB) an export takes for each second of recorded video, and the largest export allowed.
        /// </summary>
        public const int EXPORT_KB_PER_SECOND = 256;
        public const int MAX_EXPORT_KB = 4 * 1024 * 1024;

        /// <summary>
        /// The exports as far as they are written now.
        /// </summary>
        public Task<ISerExports> GetExportsAsync()
        {
            lock (_data.Exports)
            {
                _data.Exports.Concat(_data.TrashedExports).ToList().ForEach(e => e.Advance(DateTime.UtcNow));
                return Task.FromResult<ISerExports>(new SerExports
                {
                    ProtectEnabled = _data.ExportProtectEnabled,
                    ForceProtectEnabled = _data.ExportForceProtectEnabled,
                    Items = _data.Exports.ToList<ISerExport>()
                });
            }
        }

        /// <summary>
        /// The exports in the trash.
        /// </summary>
        public IList<ISerExport> GetTrashedExports()
        {
            lock (_data.Exports)
            {
                _data.Exports.Concat(_data.TrashedExports).ToList().ForEach(e => e.Advance(DateTime.UtcNow));
                return _data.TrashedExports.ToList<ISerExport>();
            }
        }

        /// <summary>
        /// The size of the recorded video the clips cover, at EXPORT_KB_PER_SECOND; too large past MAX_EXPORT_KB.
        /// </summary>
        public Task<ISerExportEstimate> GetExportEstimateAsync(ISerEstimateExportRequest estimateExportRequest)
        {
            int size = EstimateSize(estimateExportRequest?.Export_Clips);
            return Task.FromResult<ISerExportEstimate>(new SerExportEstimate(size, size > MAX_EXPORT_KB));
        }

        /// <summary>
        /// Keeps a new export of the clips; it fails without a name, without clips, for a clip that ends before it starts
        /// or of an unknown data source, when no recording is covered, when too large, or without the password the
        /// system forces.
        /// </summary>
        public Task<AddExportResultType> AddExport(ISerNewExport serNewExport) => AddExport(serNewExport, null);

        private Task<AddExportResultType> AddExport(ISerNewExport serNewExport, string exportPath)
        {
            var clips = serNewExport?.Export_Clips;
            if (string.IsNullOrWhiteSpace(serNewExport?.Name) || clips == null || clips.Count == 0
                || clips.Any(c => c.End_Time <= c.Start_Time || FindRecord(c.Data_Source_ID) == null)
                || (_data.ExportForceProtectEnabled && string.IsNullOrEmpty(serNewExport.Protect)))
            {
                return Task.FromResult(AddExportResultType.FailedToCreateExport);
            }
            int size = EstimateSize(clips);
            if (size == 0 || size > MAX_EXPORT_KB)
            {
                return Task.FromResult(AddExportResultType.FailedToCreateExport);
            }
            lock (_data.Exports)
            {
                var export = new SerExport(_data.Exports, _data.TrashedExports, serNewExport.Protect)
                {
                    SystemId = ID,
                    Name = serNewExport.Name,
                    ExportPath = exportPath,
                    Owner = _user.Name,
                    Initiated = DateTime.UtcNow,
                    Size = size,
                    CanDelete = true
                };
                foreach (var clip in clips)
                {
                    var record = FindRecord(clip.Data_Source_ID);
                    export.ExportClips.Add(new SerExportClip
                    {
                        DataSourceId = record.ID,
                        VideoDataSourceId = record.ID,
                        DataSourceName = record.Name,
                        DataSourceNumber = record.Number,
                        DataEncodingID = clip.DataEncodingID,
                        StartTime = clip.Start_Time,
                        EndTime = clip.End_Time
                    });
                }
                _data.Exports.Add(export);
            }
            return Task.FromResult(AddExportResultType.Success);
        }

        private SerDataSource FindRecord(string dataSourceId)
        {
            lock (_data.DataSources)
            {
                return _data.DataSources.FirstOrDefault(d => d.ID == dataSourceId);
            }
        }

        private int EstimateSize(IEnumerable<ISerNewExportClip> clips)
        {
            double seconds = 0;
            foreach (var clip in clips ?? Enumerable.Empty<ISerNewExportClip>())
            {
                var record = FindRecord(clip.Data_Source_ID);
                if (record == null || clip.End_Time <= clip.Start_Time)
                {
                    continue;
                }
                foreach (var recorded in record.Clips.Where(r => r.Overlaps(clip.Start_Time, clip.End_Time)))
                {
                    var start = recorded.Start > clip.Start_Time ? recorded.Start : clip.Start_Time;
                    var end = recorded.End < clip.End_Time ? recorded.End : clip.End_Time;
                    seconds += (end - start).TotalSeconds;
                }
            }
            return (int)Math.Min(int.MaxValue, Math.Round(seconds * EXPORT_KB_PER_SECOND));
        }

        /// <summary>
        /// Keeps a new export as above, written to the other location.
        /// </summary>
        public Task<AddExportResultType> AddExport(ISerNewExportTo serNewExportTo)
        {
            var serNewExport = new SerNewExport
            {
                SystemId = ID,
                Name = serNewExportTo?.Name,
                Format = serNewExportTo?.Format,
                Protect = serNewExportTo?.Protect,
                Export_Clips = serNewExportTo?.ExportClips
            };
            return AddExport(serNewExport, serNewExportTo?.AlternateLocation?.Path);
        }

        /// <summary>
        /// Adds a device; only an administrator may, and its id must be new.
        /// </summary>
        public Task<SerenityResponse> AddDevice(ISerNewDevice newDevice)
        {
            if (!_user.HasAdministratorRole)
            {
                return Task.FromResult(new SerenityResponse(false, "Not allowed to add devices", null));
            }
            lock (_data.Devices)
            {
                if (newDevice.Id != null && _data.Devices.Any(d => d.Id == newDevice.Id))
                {
                    return Task.FromResult(new SerenityResponse(false, $"Device {newDevice.Id} exists", null));
                }
                var device = new SerDevice
                {
                    Id = newDevice.Id ?? Guid.NewGuid().ToString(),
                    Name = newDevice.Name,
                    Ip = newDevice.Ip,
                    Model = newDevice.Model,
                    Version = newDevice.Version,
                    DeviceType = newDevice.DeviceType,
                    System = _data
                };
                _data.Devices.Add(device);
                return Task.FromResult(new SerenityResponse(true, null, device));
            }
        }

        public Task<IList<ISerDataSource>> GetAllDataSourcesAsync(Func<PageData<ISerDataSource>, bool> pageCallback = null)
        {
            IList<ISerDataSource> all;
            lock (_data.DataSources)
            {
                all = _data.DataSources.Select(d => (ISerDataSource)new InMemoryDataSource(d, _data) { User = _user }).ToList();
            }
            pageCallback?.Invoke(new PageData<ISerDataSource>(all, all.Count, all.Count));
            return Task.FromResult(all);
        }

        public Task<ISerDataSource> GetDataSourceAsync(string id)
        {
            lock (_data.DataSources)
            {
                var record = _data.DataSources.FirstOrDefault(d => d.ID == id);
                return Task.FromResult<ISerDataSource>(record == null ? null : new InMemoryDataSource(record, _data) { User = _user });
            }
        }

        public Task<List<ISerUser>> GetUsersAsync() => Task.FromResult(_data.Users.ToList<ISerUser>());

        public Task<List<ISerMember>> GetMembersAsync() => Task.FromResult(new List<ISerMember>());

        public async Task<ISerMonitor> GetSerMonitorAsync(string id) => (await GetMonitorsAsync()).FirstOrDefault(m => m.Id == id);

        public Task<ISerMonitorWalls> GetMonitorWallsAsync()
        {
            lock (_data.MonitorWalls)
            {
                return Task.FromResult<ISerMonitorWalls>(new SerMonitorWalls
                {
                    SystemId = _data.Id,
                    SystemName = _data.Name,
                    MonitorWalls = _data.MonitorWalls.Select(w => (ISerMonitorWall)new InMemoryMonitorWall(w, this, _data, _user, _workstationId)).ToList()
                });
            }
        }

        public Task<ISerDataObjects> GetSerDataObjectsAsync() => Task.FromResult<ISerDataObjects>(new InMemoryDataObjects(_data, _user, null));

        public Task<ISerDataObjects> GetSerDataObjectsAsync(string clientType, bool create = false) => _user.GetSerDataObjectsAsync(clientType, create);

        public Task<IList<ISerBookmark>> GetBookmarksAsync()
        {
            lock (_data.Bookmarks)
            {
                return Task.FromResult<IList<ISerBookmark>>(_data.Bookmarks.Where(b => !b.IsPrivate || _user.IsSameAs(b.OwnerUpn)).ToList<ISerBookmark>());
            }
        }

        public Task<ISerBookmark> GetBookmarkAsync(string bookmarkId)
        {
            lock (_data.Bookmarks)
            {
                return Task.FromResult<ISerBookmark>(_data.Bookmarks.FirstOrDefault(b => b.Id == bookmarkId));
            }
        }

        /// <summary>
        /// Adds a bookmark on one of this system's data sources; a lock needs both its start and end.
        /// </summary>
        public Task<SaveBookmarkResultType> AddBookmarkAsync(string dataSourceId, string name, string description, string groupId, DateTime time, bool isPrivate,
            DateTime? lockStart, DateTime? lockEnd)
        {
            if (_data.DataSources.All(d => d.ID != dataSourceId))
            {
                return Task.FromResult(SaveBookmarkResultType.RequestNotProcessable);
            }
            if (lockStart.HasValue != lockEnd.HasValue)
            {
                return Task.FromResult(SaveBookmarkResultType.LockFailed);
            }
            var bookmark = new SerBookmark
            {
                Id = Guid.NewGuid().ToString(),
                DataSourceID = dataSourceId,
                Name = name,
                Description = description,
                GroupID = groupId,
                Time = time.ToUniversalTime().ToString("o"),
                IsPrivate = isPrivate,
                // Only a private bookmark has an owner (the client reads one with an owner as private).
                OwnerUpn = isPrivate ? _user.UPN : null,
                LockState = lockStart.HasValue
                    ? new SerBookmarkLock { Enabled = true, StartTime = lockStart.Value.ToUniversalTime().ToString("o"), EndTime = lockEnd.Value.ToUniversalTime().ToString("o") }
                    : null,
                System = _data
            };
            lock (_data.Bookmarks)
            {
                _data.Bookmarks.Add(bookmark);
            }
            return Task.FromResult(SaveBookmarkResultType.Saved);
        }

        public Task<bool> HasAddBookmarkPermission(string dataSourceId = null) => Task.FromResult(true);

        public Task<bool> HasAddPrivateBookmarkPermission() => Task.FromResult(true);

        public Task<bool> HasLockBookmarkPermission() => Task.FromResult(_user.HasAdministratorRole);

        public void Dispose()
        {
        }
    }
}
