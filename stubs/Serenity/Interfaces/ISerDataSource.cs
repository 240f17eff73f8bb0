// Stand-in for the video management server's client SDK (Dranetia.Serenity): a video, audio or metadata source of a system.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDataSource : ISerResourceBase
    {
        string ID { get; }
        string Name { get; set; }
        int? Number { get; set; }
        int? Index { get; set; }
        string IP { get; }
        string State { get; set; }
        string DeviceId { get; }
        DataSourceType DataSourceType { get; }
        bool Enabled { get; set; }
        bool IsPTZ { get; }
        bool IsOnline { get; }
        bool IsAggregated { get; }
        bool IsAuthenticated { get; }
        bool IdInconsistent { get; }
        bool IsPixelSearchEnabled { get; }
        bool Live { get; set; }
        bool Recorded { get; set; }
        bool Recording { get; set; }
        bool Capturing { get; set; }
        bool HasAudio { get; }
        bool HasClips { get; }
        bool HasMetadata { get; }
        bool CanEdit { get; }
        bool SupportsEdgeStorage { get; }
        object UIData { get; set; }
        BitmapImage LastSnapShot { get; set; }
        ISerDataSource AudioDataSource { get; }
        ISerDataSource MetadataDataSource { get; set; }
        ISerMember Member { get; }
        ISerDevice EmbeddedDevice { get; }
        ISerPtzController EmbeddedPtzController { get; }
        IList<ISerDataInterface> DataInterfaces { get; }
        IList<ISerLinkedPtzInfo> LinkedPtzInfo { get; set; }
        IList<DataSourceCapability> Capabilities { get; }

        bool CanSnapShot();
        Task<BitmapImage> SnapShot(int width);
        Task<SerenityResponse> SaveAsync();
        Task<IList<ISerTag>> GetTags();
        Task<ISerDevice> GetDevice();
        Task<ISerMember> GetMember();
        Task<ISerPtzController> GetPtzControllerFromCache();
        Task<ISerPtzController> GetPtzControllerFromServer();
        Task<IList<ISerDataStorage>> GetAllDataStoragesAsync(bool forceRefresh = false);
        Task<IList<ISerDataStorage>> GetDataStoragesAsync(bool forceRefresh = false);
        Task<IList<ISerClip>> GetClipsAsync(ClipType type, DateTime? startTimeUtc, DateTime? endTimeUtc, IDictionary<string, string> queryParams = null, bool edge = false);
        Task<ISerDataSource> GetAudioDataSourceAsync(IEnumerable<ISerDataSource> dataSources = null);
        string GetAudioDataSourceId();
        Task<ISerMultiview> GetMultiviewAsync();
        Task<ISerAnalyticConfigs> GetAnalyticConfigsAsync();
        Task<List<ISerConfigVideoEncoding>> GetConfigVideoEncodingsAsync();
        Task<bool> GetIsAdvancedAnalyticsLicensedAsync();
        Task<IList<string>> GetAnalyticsConformance();
        bool SupportsAnalyticConfigs();
        void RefreshAlarmStatus();
        Task RefreshDataInterfaces();
        Task RefreshEmbeddedDevice();
        Task UpdateResourceMeta();
        Task EnsurePtzCapabilitiesAreAccurate();
        Dranetia.Phoenix.Interfaces.Devices.IStreamingDeviceInfo DeviceInfo { get; }
    }
}
