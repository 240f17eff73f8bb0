// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stored tab (a client data object of type CLIENT_TYPE).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerTab : ISerTab
    {
        public const string CLIENT_TYPE = "com.dranetia.oc.tab";

        /// <summary>
        /// The view settings each tab keeps on this workstation only, by saved id.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, Tuple<bool?, int?, uint>> _localSettings = new ConcurrentDictionary<Guid, Tuple<bool?, int?, uint>>();

        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid SavedID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public string OwnerFriendlyName { get; set; }

        /// <summary>
        /// The owner, when the system told who it is.
        /// </summary>
        [JsonIgnore]
        public ISerUser User { get; set; }

        public Dranetia.Phoenix.DataTypes.Video.VideoQuality VideoQuality { get; set; }
        public Dranetia.Phoenix.DataTypes.Video.VideoAspectRatioMode? VideoAspectRatio { get; set; }
        public string KeyboardShortcut { get; set; }
        public TabType TabType { get; set; }
        public DateTime ModifiedDate { get; set; }
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerCell>))]
        public IList<ISerCell> Cells { get; set; } = new List<ISerCell>();
        public LayoutType CurrentLayoutId { get; set; }
        public uint ActiveCellIndex { get; set; }
        public int? MaximizedCellIndex { get; set; }
        public bool? CollapseSpaceBetweenCells { get; set; }
        public CollaborationOption CollaborationOption { get; set; }
        public string TabModeModelSerialized { get; set; }
        public string ExportPlaylistModelSerialized { get; set; }
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerExportClip>))]
        public IList<ISerExportClip> ExportClips { get; set; } = new List<ISerExportClip>();
        public DateTime? InvestigationStartTime { get; set; }
        public DateTime? InvestigationEndTime { get; set; }
        public DateTime? InvestigationCurrentTime { get; set; }
        public double? InvestigationTimelineZoom { get; set; }
        public double? InvestigationTimelineControlRowHeight { get; set; }
        public string SelectedMonitorWallId { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPlaybackState>))]
        public ISerPlaybackState SyncPlaybackState { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPlaybackState>))]
        public ISerPlaybackState CurrentSyncPlaybackState { get; set; }
        [JsonIgnore]
        public SerDataObject SerDataObject { get; set; }

        /// <summary>
        /// The tab stored in a data object; null when the data is not a tab.
        /// </summary>
        public static SerTab ParseDataObject(SerDataObject dataObject)
        {
            if (string.IsNullOrEmpty(dataObject?.Data))
            {
                return null;
            }
            var tab = JsonConvert.DeserializeObject<SerTab>(dataObject.Data);
            if (tab != null)
            {
                tab.SerDataObject = dataObject;
                tab.Owner = tab.Owner ?? dataObject.Owner;
            }
            return tab;
        }

        public ISerExportClip NewExportClip()
        {
            var clip = new SerExportClip();
            ExportClips.Add(clip);
            return clip;
        }

        public void StoreTabSettings()
        {
            _localSettings[SavedID] = Tuple.Create(CollapseSpaceBetweenCells, MaximizedCellIndex, ActiveCellIndex);
        }

        public void RemoveTabSettings()
        {
            _localSettings.TryRemove(SavedID, out _);
        }

        /// <summary>
        /// Puts back the view settings this workstation stored for the tab.
        /// </summary>
        public void ApplyVideoQualitySettingsToTab()
        {
            if (_localSettings.TryGetValue(SavedID, out var settings))
            {
                CollapseSpaceBetweenCells = settings.Item1;
                MaximizedCellIndex = settings.Item2;
                ActiveCellIndex = settings.Item3;
            }
        }

        public object Clone()
        {
            var clone = (SerTab)MemberwiseClone();
            clone.Cells = Cells.Select(c => (ISerCell)c.Clone()).ToList();
            clone.ExportClips = ExportClips.Select(c => (ISerExportClip)c.Clone()).ToList();
            clone.SyncPlaybackState = (ISerPlaybackState)SyncPlaybackState?.Clone();
            clone.CurrentSyncPlaybackState = (ISerPlaybackState)CurrentSyncPlaybackState?.Clone();
            return clone;
        }
    }
}
