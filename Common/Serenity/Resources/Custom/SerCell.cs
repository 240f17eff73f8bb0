// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell of a stored tab.
using System;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerCell : ISerCell
    {
        public Guid Id { get; set; }
        public CellContentType ContentType { get; set; }
        public string DataSourceID { get; set; }
        public string PreviousDataSourceID { get; set; }
        public StorageSource DataStorageSource { get; set; }
        public string MapID { get; set; }
        public string PluginID { get; set; }
        public string PluginKey { get; set; }
        public string PluginState { get; set; }
        public int VideoRotation { get; set; }
        public bool IsMuted { get; set; }
        public bool IsInSyncGroup { get; set; }
        public bool RejoinSync { get; set; }
        public bool IsInLinkedPtzMode { get; set; }
        public TimeSpan LoopTime { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPtzState>))]
        public ISerPtzState PreviousPtzState { get; set; }
        public int PreviousPtzStatus { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPlaybackState>))]
        public ISerPlaybackState SinglePlaybackState { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPlaybackState>))]
        public ISerPlaybackState SyncPlaybackState { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPlaybackState>))]
        public ISerPlaybackState CollaborativePlaybackState { get; set; }
        public bool ShowAdvancedAnalyticsBoundingBoxes { get; set; }
        public bool ShowAdvancedAnalyticsCountingLineCounts { get; set; }
        public bool ShowAdvancedAnalyticsCountingLines { get; set; }
        public bool ShowAdvancedAnalyticsDetectionZones { get; set; }
        public bool ShowAnalyticsDrawingDataOverlay { get; set; }
        public bool ShowLatencyMeasurementTool { get; set; }
        public bool ShowSimpleMotionOverlay { get; set; }

        /// <summary>
        /// A copy whose playback states are copies too.
        /// </summary>
        public object Clone()
        {
            var clone = (SerCell)MemberwiseClone();
            clone.SinglePlaybackState = (ISerPlaybackState)SinglePlaybackState?.Clone();
            clone.SyncPlaybackState = (ISerPlaybackState)SyncPlaybackState?.Clone();
            clone.CollaborativePlaybackState = (ISerPlaybackState)CollaborativePlaybackState?.Clone();
            return clone;
        }
    }
}
