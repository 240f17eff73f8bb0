// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stored tab: its cells, layout and settings (kept in Common with the cells).
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerTab : ICloneable
    {
        Guid Id { get; set; }
        Guid SavedID { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string Owner { get; set; }
        /// <summary>
        /// OwnerFriendlyName and User are read-only here; only Owner can be set.
        /// </summary>
        string OwnerFriendlyName { get; }
        ISerUser User { get; }
        Dranetia.Phoenix.DataTypes.Video.VideoQuality VideoQuality { get; set; }
        Dranetia.Phoenix.DataTypes.Video.VideoAspectRatioMode? VideoAspectRatio { get; set; }
        string KeyboardShortcut { get; set; }
        TabType TabType { get; set; }
        DateTime ModifiedDate { get; set; }
        /// <summary>
        /// Cells has no setter; change the list's contents, not the list.
        /// </summary>
        IList<ISerCell> Cells { get; }
        LayoutType CurrentLayoutId { get; set; }
        /// <summary>
        /// ActiveCellIndex is unsigned and never negative, unlike MaximizedCellIndex, which may be
        /// null.
        /// </summary>
        uint ActiveCellIndex { get; set; }
        int? MaximizedCellIndex { get; set; }
        bool? CollapseSpaceBetweenCells { get; set; }
        CollaborationOption CollaborationOption { get; set; }
        /// <summary>
        /// These models are stored as serialized strings; changing their format affects tabs
        /// already stored.
        /// </summary>
        string TabModeModelSerialized { get; set; }
        string ExportPlaylistModelSerialized { get; set; }
        IList<ISerExportClip> ExportClips { get; set; }
        DateTime? InvestigationStartTime { get; set; }
        DateTime? InvestigationEndTime { get; set; }
        DateTime? InvestigationCurrentTime { get; set; }
        double? InvestigationTimelineZoom { get; set; }
        double? InvestigationTimelineControlRowHeight { get; set; }
        string SelectedMonitorWallId { get; set; }
        ISerPlaybackState SyncPlaybackState { get; set; }
        ISerPlaybackState CurrentSyncPlaybackState { get; set; }
        SerDataObject SerDataObject { get; set; }
        ISerExportClip NewExportClip();
        void StoreTabSettings();
        void RemoveTabSettings();
        void ApplyVideoQualitySettingsToTab();
    }
}
