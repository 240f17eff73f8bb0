using System;
using Dranetia.Phoenix.Common.Events;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tab
{
	/// <summary>
	/// Saved definition of a tab; cloneable so edits can be made on a copy.
	/// </summary>
	public interface ITabDefinitionModel : ICloneable, INotifyPropertyChanged
	{
		/// <summary>
		/// Type of tab
		/// </summary>
		TabType TabType { get; set; }

        /// <summary>
        /// The configured layout for the tab
        /// </summary>
        ISerCellGridDefinition Layout { get; set; }

        /// <summary>
        /// Stream quality requested for the tab's video.
        /// </summary>
        VideoQuality VideoQuality { get; set; }

		/// <summary>
		/// The tab this definition is derived from
		/// </summary>
		ISerTab Tab { get; set; }

		/// <summary>
		/// The current state of the playback (only applicable if TabType is SingleCameraTab or FourCameraTab)
		/// </summary>
		ISerPlaybackState CurrentSyncPlaybackState { get; set; }

		/// <summary>
		/// Tells if programmatic collaboration is allowed.
		/// </summary>
		bool IsCollaborative { get; set; }

		/// <summary>
		/// Tells if remote control is possible.
		/// </summary>
        bool IsRemoteControlled { get; set; }

		/// <summary>
		/// Raised with the new value when IsCollaborative changes.
		/// </summary>
		event EventHandler<Common.Events.EventArgs<bool>> IsCollaborativeChanged;

		/// <summary>
		/// Index to the selected cell
		/// </summary>
		uint SelectedCellIndex { get; set; }

		/// <summary>
		/// For user created tabs, this is the ID from the DataStorage Service.
		/// For System created (Global) tabs, this is the ID from the TabDefinition.xml file
		/// This will be empty for regular Monitor tabs since they represent a monitor in the system
		/// </summary>
		Guid TabID { get; set; }

		/// <summary>
		/// The tab mode
		/// </summary>
		TabModeModel TabMode { get; set; }

		/// <summary>
		/// Name shown for the tab.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Compares content, not identity, so a copy can be checked against the saved one.
		/// </summary>
		bool IsEquivalentTo(ITabDefinitionModel tabDefinition);

		ExportPlaylistModel ExportPlaylist { get; set; }

		/// <summary>
		/// Who the tab belongs to: the user, another user, global or collaborative.
		/// </summary>
		TabScope TabScope { get; }

		/// <summary>
		/// Pass a mode type to force the mode to update even if it seems unchanged.
		/// </summary>
		Task SetTabModeAsync(Type forceUpdateModeType = null);

		void SyncTabModeToView();

		/// <summary>
		/// Set reload to fetch the playlist again instead of keeping the current one.
		/// </summary>
		Task SetExportPlaylistAsync(bool reload = false);

		/// <summary>
		/// Identifies this open instance, unlike TabID, which identifies the saved tab.
		/// </summary>
		Guid TabInstanceId { get; }
		string LayoutID { get; }

        /// <summary>
        /// Indicates a tab was loaded from the Global list
        /// </summary>
        bool SaveAsGlobalTab { get; set; }

		string Description { get; set; }

        string ContentSummary { get; }

        string Owner { get; set; }

		string ToolTip { get; }

		string TabTypeGroupHeaderName { get; }

		/// <summary>
		/// Copies the live state of the tab view into this definition before it is saved.
		/// </summary>
		void PrepareForSerialization(TabViewModelBase tabViewModel);

        string KeyboardShortcut { get; set; }

        bool IsSequence { get; }

        /// <summary>
        /// Null means no saved zoom for the investigation timeline.
        /// </summary>
        double? InvestigationTimelineZoom { get; set; }

        IList<ISerExportClip> TrimmedClips { get; set; }

        /// <summary>
        /// Investigation times are null when no investigation range is saved.
        /// </summary>
        DateTime? InvestigationStartTime { get; set; }

        DateTime? InvestigationEndTime { get; set; }

        DateTime? InvestigationCurrentTime { get; set; }
        /// <summary>
        /// Converts a trimmed clip into the export clip form kept in TrimmedClips.
        /// </summary>
        Serenity.Interfaces.ISerExportClip ToSerExportClip(TrimmedClipModel clipModel);

        bool HasSaveTabPermission { get; }

        /// <summary>
        /// Null leaves the aspect ratio at the default.
        /// </summary>
        VideoAspectRatioMode? VideoAspectRatio { get; set; }

        /// <summary>
        /// Null leaves cell spacing at the default.
        /// </summary>
        bool? CollapseSpaceBetweenCells { get; set; }
    }
}
