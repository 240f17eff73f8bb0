/*
 * Stands in for a data source when there is none: every member of the ISerDataSource contract
 * answers with an inert value, so code holding one can read and call it without first checking the
 * source for null. Read-only members report false, null, -1, zero or empty collections. Async
 * members return tasks that are already complete, so awaiting them never waits. Settable
 * auto-properties keep whatever callers assign, while IsStreaming discards writes. A
 * NullDeviceInfo serves as its device description, and since no state links one member to another,
 * calls may come in any order.
 */
using SerenityInterfaces = Dranetia.Serenity.Interfaces;
using DeviceInterfaces = Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Dranetia.Phoenix.UI.Cell
{
    public class NullDataSource : SerResourceBase, SerenityInterfaces.ISerDataSource
    {
        /// <summary>
        /// One list per object, returned by DataInterfaces on every read, so items a caller adds
        /// stay visible to later readers; nothing in this class adds to it.
        /// </summary>
        private readonly List<ISerDataInterface> _dataInterfaces = new List<ISerDataInterface>();
        /// <summary>
        /// Created once per data source and returned by DeviceInfo, so all readers share the same
        /// instance.
        /// </summary>
        private readonly DeviceInterfaces.IStreamingDeviceInfo _deviceInfo = new NullDeviceInfo();
        /// <summary>
        /// Shared the same way through EmbeddedDataStorages; GetDataStoragesAsync and
        /// GetAllDataStoragesAsync do not return this list but fresh empty ones.
        /// </summary>
        private readonly List<ISerDataStorage> _dataStorages = new List<ISerDataStorage>();

        public bool Enabled { get; set; } = true;

        public ISerDataSource AudioDataSource => null;

        public bool CanDelete => false;

        public bool CanEdit => false;

        public bool Capturing { get; set; }

        public IList<ISerDataInterface> DataInterfaces => _dataInterfaces;

        /// <summary>
        /// Reports the camera type even though no device stands behind it, so code branching on
        /// DataSourceType takes its camera path.
        /// </summary>
        public DataSourceType DataSourceType => DataSourceType.CAMERA;

        public string DeviceId => null;
        public DeviceInterfaces.IStreamingDeviceInfo DeviceInfo => _deviceInfo;
        public int DeviceType => 0;

        public IList<ISerDataStorage> EmbeddedDataStorages => _dataStorages;
        public ISerDevice EmbeddedDevice => null;

        public ISerPtzController EmbeddedPtzController => null;

        public ISerResourceMeta EmbeddedResourceMeta => null;

        public bool HasAudio => false;

        public virtual bool HasMetadata => false;
        public ISerDataSource MetadataDataSource { get; set; }
        /// <summary>
        /// Builds a new empty list on each read, so anything added to the returned list is lost;
        /// HistoricalNames behaves the same way.
        /// </summary>
        public IList<string> GetMetadataDataSourceIds => new List<string>();

        public bool HasClips => false;

        public string ID => null;

        public int? Index { get; set; }

        public string IP => null;

        public string Encoding => null;

        public bool IsAggregated => false;

        public bool IsAlarmActive => false;

        public bool IsOnline => false;

        public bool IsPTZ => false;

        public BitmapImage LastSnapShot { get; set; }

        public bool Live { get; set; }

        public ISerMember Member => null;

        public string Name { get; set; }

        public int? Number { get; set; }

        public bool Recorded { get; set; }

        public bool Recording { get; set; }

        public int? RetentionLimit { get; set; }
        public int? PruningThreshold { get; set; }

        public string State { get; set; }

        public bool SupportsEdgeStorage => false;

        public IList<ISerPriorFieldValue> HistoricalNames => new List<ISerPriorFieldValue>();

        public object UIData { get; set; }

        public bool IsPixelSearchEnabled => false;

        public Task<ISerPixelSearch> CreateNewPixelSearch(int rows, int columns, DateTime startTime, DateTime endTime, IEnumerable<Int32Rect> zones)
        {
            // The task is already complete with a null result, so callers must check the search
            // object before using it.
            return Task.FromResult<ISerPixelSearch>(null);
        }

        /// <summary>
        /// Reports authenticated while IsOnline stays false, so a check on authentication alone
        /// passes.
        /// </summary>
        public bool IsAuthenticated => true;

        public bool IdInconsistent => false;

        /// <summary>
        /// Always reads false; the empty setter drops the assigned value, so the state cannot be
        /// switched on.
        /// </summary>
        public bool IsStreaming
        {
            get => false;
            set { }
        }
        public int InstanceID => -1;

        public IList<ISerLinkedPtzInfo> LinkedPtzInfo { get; set; }
        public Uri DeviceEndpoint { get; set; }
        public bool HasPtzController => false;

        /// <summary>
        /// Get-only with no initializer and no constructor here, so it always reads null.
        /// </summary>
        public IList<DataSourceCapability> Capabilities { get; }

        public bool CanSnapShot()
        {
            return false;
        }

        /// <summary>
        /// Nothing is deleted; the task completes with false, in line with CanDelete.
        /// </summary>
        public Task<bool> DeleteAsync()
        {
            return Task.FromResult(false);
        }

        public Task<IList<ISerDataStorage>> GetAllDataStoragesAsync(bool forceRefresh)
        {
            return Task.FromResult<IList<ISerDataStorage>>(new List<ISerDataStorage>());
        }

        public Task<ISerDataSource> GetAudioDataSourceAsync(IEnumerable<ISerDataSource> dataSources = null)
        {
            return Task.FromResult<ISerDataSource>(null);
        }

        public string GetAudioDataSourceId()
        {
            return null;
        }

        public Task<IList<ISerClip>> GetClipsAsync(ClipType type, DateTime? startTimeUtc, DateTime? endTimeUtc, IDictionary<string, string> queryParams = null, bool edge = false)
        {
            return Task.FromResult<IList<ISerClip>>(new List<ISerClip>());
        }

        public Task<IList<ISerDataSession>> GetDataSessionsAsync()
        {
            return Task.FromResult<IList<ISerDataSession>>(new List<ISerDataSession>());
        }

        public Task<IList<ISerDataStorage>> GetDataStoragesAsync(bool forceRefresh)
        {
            return Task.FromResult<IList<ISerDataStorage>>(new List<ISerDataStorage>());
        }

        public Task<ISerDevice> GetDevice()
        {
            return Task.FromResult<ISerDevice>(null);
        }

        public Task<ISerMember> GetMember()
        {
            return Task.FromResult<ISerMember>(null);
        }

        public Task<ISerMultiview> GetMultiviewAsync()
        {
            return Task.FromResult<ISerMultiview>(null);
        }

        public Task<ISerPtzController> GetPtzControllerFromCache()
        {
            return Task.FromResult<ISerPtzController>(null);
        }

        public Task<ISerPtzController> GetPtzControllerFromServer()
        {
            return Task.FromResult<ISerPtzController>(null);
        }

        public Task<IList<ISerTag>> GetTags()
        {
            return Task.FromResult<IList<ISerTag>>(new List<ISerTag>());
        }

        /// <summary>
        /// Does nothing, since there is no alarm state to refresh; IsAlarmActive stays false.
        /// </summary>
        public void RefreshAlarmStatus()
        {

        }

        public Task RefreshDataInterfaces()
        {
            return Task.CompletedTask;
        }

        public Task RefreshEmbeddedDevice()
        {
            return Task.CompletedTask;
        }

        public Task<SerenityResponse> SaveAsync()
        {
            // Each call returns a new response built from false and two nulls; nothing is stored.
            return Task.FromResult(new SerenityResponse(false, null, null));
        }

        public Task<BitmapImage> SnapShot(int width)
        {
            // No snapshot is taken and width is ignored; the null result matches CanSnapShot
            // returning false.
            return Task.FromResult<BitmapImage>(null);
        }

        public Task<ISerConfigMotion> GetConfigMotionAsync()
        {
            return Task.FromResult<ISerConfigMotion>(null);
        }

        public ISerAnalyticConfigs EmbeddedAnalyticConfigs => null;

        public Task<ISerAnalyticConfigs> GetAnalyticConfigsAsync()
        {
            return Task.FromResult<ISerAnalyticConfigs>(null);
        }

        public Task<ISerConfigPtz> GetConfigPtzAsync()
        {
            return Task.FromResult<ISerConfigPtz>(null);
        }

        public Task<ISerConfigSmartCompression> GetConfigSmartCompressionAsync()
        {
            return Task.FromResult<ISerConfigSmartCompression>(null);
        }

        public Task<List<ISerConfigVideoEncoding>> GetConfigVideoEncodingsAsync()
        {
            // Completes with an empty list, whereas GetAnalyticSessionsAsync below completes with
            // null, so callers must handle the two differently.
            return Task.FromResult(new List<ISerConfigVideoEncoding>());
        }

        public Task<List<ISerAnalyticSession>> GetAnalyticSessionsAsync()
        {
            // Completes with null rather than an empty list.
            return Task.FromResult<List<ISerAnalyticSession>>(null);
        }

        public Task<SerResourceRels> GetVideoRels()
        {
            return Task.FromResult<SerResourceRels>(null);
        }

        public Task EnsurePtzCapabilitiesAreAccurate()
        {
            // There are no capabilities to check, so the task is returned already complete.
            return Task.CompletedTask;   
        }

        public Task<bool> GetIsAdvancedAnalyticsLicensedAsync()
        {
            return Task.FromResult(false);
        }

        public bool SupportsAnalyticConfigs()
        {
            return false;
        }

        public Task UpdateResourceMeta()
        {
            return Task.CompletedTask;
        }

        public Task<IList<string>> GetAnalyticsConformance()
        {
            // Builds a fresh empty list on each call, like the other list-returning methods.
            return Task.FromResult<IList<string>>(new List<string>());
        }
    }
}
