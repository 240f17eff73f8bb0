// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell of a stored tab and what it shows (kept in Common with the playback state).
using System;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerCell : ICloneable
    {
        Guid Id { get; set; }
        CellContentType ContentType { get; set; }
        string DataSourceID { get; set; }
        string PreviousDataSourceID { get; set; }
        StorageSource DataStorageSource { get; set; }
        string MapID { get; set; }
        string PluginID { get; set; }
        string PluginKey { get; set; }
        string PluginState { get; set; }
        int VideoRotation { get; set; }
        bool IsMuted { get; set; }
        bool IsInSyncGroup { get; set; }
        bool RejoinSync { get; set; }
        bool IsInLinkedPtzMode { get; set; }
        TimeSpan LoopTime { get; set; }
        ISerPtzState PreviousPtzState { get; set; }
        /// <summary>
        /// The cell's PTZ status (CameraPtzStatus) when it was stored.
        /// </summary>
        int PreviousPtzStatus { get; set; }
        ISerPlaybackState SinglePlaybackState { get; set; }
        ISerPlaybackState SyncPlaybackState { get; set; }
        ISerPlaybackState CollaborativePlaybackState { get; set; }
        bool ShowAdvancedAnalyticsBoundingBoxes { get; set; }
        bool ShowAdvancedAnalyticsCountingLineCounts { get; set; }
        bool ShowAdvancedAnalyticsCountingLines { get; set; }
        bool ShowAdvancedAnalyticsDetectionZones { get; set; }
        bool ShowAnalyticsDrawingDataOverlay { get; set; }
        bool ShowLatencyMeasurementTool { get; set; }
        bool ShowSimpleMotionOverlay { get; set; }
    }
}
