// Stand-in for the video management server's client SDK (Dranetia.Serenity): a data source of an in-memory system as the client sees it; it names the streams its record holds (no video is served on them here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.InMemory
{
    public class InMemoryDataSource : SerResourceBase, ISerDataSource
    {
        private readonly SerDataSource _record;

        internal InMemoryDataSource(SerDataSource record, SerSystemData system)
        {
            _record = record;
            System = system;
            SystemId = system?.Id;
            SystemName = system?.Name;
        }

        internal SerDataSource Record => _record;

        public string ID => _record.ID;
        public string Name { get => _record.Name; set => _record.Name = value; }
        public int? Number { get => _record.Number; set => _record.Number = value; }
        public int? Index { get => _record.Index; set => _record.Index = value; }
        public string IP => _record.IP;
        public string State { get => _record.State; set => _record.State = value; }
        public string DeviceId => _record.DeviceId;
        public DataSourceType DataSourceType => _record.DataSourceType;
        public bool Enabled { get => _record.Enabled; set => _record.Enabled = value; }
        public bool IsPTZ => _record.IsPTZ;
        public Dranetia.Phoenix.Interfaces.Devices.IStreamingDeviceInfo DeviceInfo => new InMemoryStreamingDeviceInfo(_record.IsImmersive);
        public bool IsAggregated => false;
        public bool IsAuthenticated => true;
        public bool IdInconsistent => false;
        public bool IsPixelSearchEnabled => false;
        public bool Live { get => _record.Live; set => _record.Live = value; }
        public bool Recorded { get => _record.Recorded; set => _record.Recorded = value; }
        public bool Recording { get => _record.Recording; set => _record.Recording = value; }
        public bool Capturing { get; set; }
        public bool HasAudio => AudioRecord != null;
        public bool HasClips => _record.Clips.Count > 0;
        public bool HasMetadata => false;
        public bool CanEdit => true;
        public bool SupportsEdgeStorage => false;
        public bool IsOnline => string.Equals(State, "online", StringComparison.OrdinalIgnoreCase);

        public object UIData { get; set; }
        /// <summary>
        /// Kept as object so the type also loads where WPF is missing (the tests under Mono).
        /// </summary>
        private object _lastSnapShot;

        public BitmapImage LastSnapShot
        {
            get => (BitmapImage)_lastSnapShot;
            set => _lastSnapShot = value;
        }
        /// <summary>
        /// The audio data source the camera is linked to, when the system holds it.
        /// </summary>
        public ISerDataSource AudioDataSource
        {
            get
            {
                var audio = AudioRecord;
                return audio == null ? null : new InMemoryDataSource(audio, System) { User = User };
            }
        }

        private SerDataSource AudioRecord
        {
            get
            {
                if (System == null || string.IsNullOrEmpty(_record.AudioDataSourceId))
                {
                    return null;
                }
                lock (System.DataSources)
                {
                    return System.DataSources.FirstOrDefault(d => d.ID == _record.AudioDataSourceId);
                }
            }
        }
        public ISerDataSource MetadataDataSource { get; set; }
        public ISerMember Member => null;
        public ISerDevice EmbeddedDevice => null;
        public ISerPtzController EmbeddedPtzController => null;
        public IList<ISerDataInterface> DataInterfaces => _record.DataInterfaces.ToList<ISerDataInterface>();
        public IList<ISerLinkedPtzInfo> LinkedPtzInfo { get; set; } = new List<ISerLinkedPtzInfo>();
        public IList<DataSourceCapability> Capabilities { get; } = new List<DataSourceCapability>();

        internal SerSystemData System { get; }

        public bool CanSnapShot() => false;

        public Task<BitmapImage> SnapShot(int width) => Task.FromResult<BitmapImage>(null);

        /// <summary>
        /// The PTZ flag is held in memory, so it is always accurate.
        /// </summary>
        public Task EnsurePtzCapabilitiesAreAccurate() => Task.CompletedTask;

        /// <summary>
        /// Keeps the data source's changed fields in its system.
        /// </summary>
        public Task<SerenityResponse> SaveAsync()
        {
            var held = System?.DataSources.Contains(_record) == true;
            return Task.FromResult(new SerenityResponse(held, held ? null : "Unknown data source", this));
        }

        /// <summary>
        /// The tags of this system that link this data source.
        /// </summary>
        public Task<IList<ISerTag>> GetTags()
        {
            if (System == null)
            {
                return Task.FromResult<IList<ISerTag>>(new List<ISerTag>());
            }
            lock (System.Tags)
            {
                return Task.FromResult<IList<ISerTag>>(System.Tags.Where(t => t.DataSourceIds.Contains(ID)).ToList<ISerTag>());
            }
        }

        /// <summary>
        /// The device of this system that the data source belongs to.
        /// </summary>
        public Task<ISerDevice> GetDevice()
        {
            if (System == null || DeviceId == null)
            {
                return Task.FromResult<ISerDevice>(null);
            }
            lock (System.Devices)
            {
                var device = System.Devices.FirstOrDefault(d => d.Id == DeviceId);
                if (device != null)
                {
                    device.System = System;
                }
                return Task.FromResult<ISerDevice>(device);
            }
        }
        public Task<ISerMember> GetMember() => Task.FromResult<ISerMember>(null);
        public Task<ISerPtzController> GetPtzControllerFromCache() => Task.FromResult(GetPtzController());
        public Task<ISerPtzController> GetPtzControllerFromServer() => Task.FromResult(GetPtzController());

        /// <summary>
        /// The signed-in user of the system that handed out this data source.
        /// </summary>
        internal SerUser User { get; set; }

        private InMemoryPtzController _ptzController;

        /// <summary>
        /// Only a PTZ camera has a controller; the camera's position and lock are kept with its record, so every user's controller shares them.
        /// </summary>
        private ISerPtzController GetPtzController()
        {
            if (!IsPTZ)
            {
                return null;
            }
            return _ptzController = _ptzController ?? new InMemoryPtzController(_record, User);
        }
        public Task<IList<ISerDataStorage>> GetAllDataStoragesAsync(bool forceRefresh) => Task.FromResult<IList<ISerDataStorage>>(new List<ISerDataStorage>());
        public Task<IList<ISerDataStorage>> GetDataStoragesAsync(bool forceRefresh) => Task.FromResult<IList<ISerDataStorage>>(new List<ISerDataStorage>());

        /// <summary>
        /// The recordings that overlap the span, of the type asked for (All, FULL and Normal: every one), by start time;
        /// a "sort" of "start_time-desc" gives the latest first.
        /// </summary>
        public Task<IList<ISerClip>> GetClipsAsync(ClipType type, DateTime? startTimeUtc, DateTime? endTimeUtc, IDictionary<string, string> queryParams = null, bool edge = false)
        {
            string eventName = type == ClipType.Timed ? string.Empty : type.ToString().ToLowerInvariant();
            bool anyType = type == ClipType.All || type == ClipType.FULL || type == ClipType.Normal || type == ClipType.None;
            string sort = null;
            queryParams?.TryGetValue("sort", out sort);
            var clips = _record.Clips
                .Where(c => c.Overlaps(startTimeUtc, endTimeUtc) && (anyType || string.Equals(c.Event ?? string.Empty, eventName, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(c => c.Start)
                .Select(c => new InMemoryClip(c, _record))
                .ToList();
            if (sort == "start_time-desc")
            {
                clips.Reverse();
            }
            return Task.FromResult<IList<ISerClip>>(clips.ToList<ISerClip>());
        }

        /// <summary>
        /// The linked audio data source, taken from the given ones when they hold it.
        /// </summary>
        public Task<ISerDataSource> GetAudioDataSourceAsync(IEnumerable<ISerDataSource> dataSources = null)
        {
            var audioId = GetAudioDataSourceId();
            return Task.FromResult(dataSources?.FirstOrDefault(d => d.ID == audioId) ?? AudioDataSource);
        }

        public string GetAudioDataSourceId() => AudioRecord?.ID;
        public Task<ISerMultiview> GetMultiviewAsync() => Task.FromResult<ISerMultiview>(null);
        public Task<ISerAnalyticConfigs> GetAnalyticConfigsAsync() => Task.FromResult<ISerAnalyticConfigs>(null);
        public Task<List<ISerConfigVideoEncoding>> GetConfigVideoEncodingsAsync() => Task.FromResult(new List<ISerConfigVideoEncoding>());

        /// <summary>
        /// Licence answers of the stand-in always refuse.
        /// </summary>
        public Task<bool> GetIsAdvancedAnalyticsLicensedAsync() => Task.FromResult(false);

        public Task<IList<string>> GetAnalyticsConformance() => Task.FromResult<IList<string>>(new List<string>());
        public bool SupportsAnalyticConfigs() => false;

        public void RefreshAlarmStatus()
        {
        }

        public Task RefreshDataInterfaces() => Task.CompletedTask;
        public Task RefreshEmbeddedDevice() => Task.CompletedTask;
        public Task UpdateResourceMeta() => Task.CompletedTask;
    }
}
