/*
 * A bindable view-model around one ISerTab and its cell layout: most properties read and write
 * straight through to the tab object and raise change notifications for the values that depend on
 * them, such as TabScope, ToolTip and ContentSummary. The constructor copies the collaboration
 * flag and starts the save-permission check and the tab-mode load through RunAsync, so both can
 * still be running after construction. PrepareForSerialization moves UI-side state (export
 * playlist, tab mode, trimmed clips, investigation times) into string and list fields on the tab
 * before saving; SetTabModeAsync and SetExportPlaylistAsync turn those fields back into objects.
 * IsDirty compares against the saved data object, and IsEquivalentTo compares two models field by
 * field.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.Common.Events;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.PluginHost;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xaml;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using System.Reactive.Linq;

namespace Dranetia.Phoenix.UI.Tab
{
    public class TabDefinitionModel : SeObservableObject, ITabDefinitionModel
    {
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Kept in step with _tab.CollaborationOption by the IsCollaborative setter, which writes
        /// the matching enum value whenever this flag changes.
        /// </summary>
        private bool _isCollaborative;
        private ISerTab _tab;
        private ISerCellGridDefinition _layout;
        private ISerUser _serUser;
        private IWorkspaceManager _workspaceManager;
        /// <summary>
        /// Starts true, so saving is allowed for tabs with no SerDataObject (the permission check
        /// is not run for them) and until GetSaveTabPermission finishes for the others.
        /// </summary>
        private bool _hasSaveTabPermission = true;
        /// <summary>
        /// Written both by GetSaveTabPermission and at the end of SetTabModeAsync; since both run
        /// unawaited from the constructor, it ends up with whichever value was written last.
        /// </summary>
        private bool _hasSaveCollabTabPermission;
        /// <summary>
        /// Overwritten on every read of SaveAsGlobalTab from whether Owner is empty, so a value
        /// stored by the setter only lasts until the next read.
        /// </summary>
        private bool _saveAsGlobalTab;
        private ExportPlaylistModel _exportPlaylist;
        private TabModeModel _tabMode;
        /// <summary>
        /// Built lazily on the first read of Shortcuts and then kept, so later changes to
        /// KeyboardShortcut do not rebuild it.
        /// </summary>
        private ObservableCollection<string> _shortcuts;
        private bool _isEditing;

        /// <summary>
        /// Raised only when IsCollaborative actually changes, after its property notifications,
        /// with the new value as the event argument.
        /// </summary>
        public event EventHandler<EventArgs<bool>> IsCollaborativeChanged;

        public TabDefinitionModel(ISerTab tab,
            ISerCellGridDefinition layout,
            ISerUser serUser,
            ISecurityManager securityManager,
            IWorkspaceManager workspaceManager,
            IKeyboardShortcutManager keyboardShortcutManager,
            ILoginManager loginManager)
        {
            _keyboardShortcutManager = keyboardShortcutManager;
            _loginManager = loginManager;
            SecurityManager = securityManager;
            Repository = securityManager.Repository;
            // Tab must be assigned before IsCollaborative below, because that setter writes
            // CollaborationOption into _tab.
            Tab = tab;
            _layout = layout;
            SerUser = serUser;
            _workspaceManager = workspaceManager;
            // For a collaborative tab this setter also sets SaveAsGlobalTab to true, which clears
            // the tab's Owner during construction.
            IsCollaborative = tab.CollaborationOption == CollaborationOption.Collaborative;
            // The permission check casts SerDataObject to IModifiableResource, so it only runs for
            // tabs that have a saved data object.
            if (Tab.SerDataObject != null)
            {
               GetSaveTabPermission().RunAsync();
            }

            VideoQuality = tab.VideoQuality;
            VideoAspectRatio = tab.VideoAspectRatio;
            CollapseSpaceBetweenCells = tab.CollapseSpaceBetweenCells;
            // Started last and not awaited, so TabMode can be null for a time after construction;
            // when it finishes it resets IsCollaborative from the type of the loaded mode.
            SetTabModeAsync().RunAsync();
        }

        public ISecurityManager SecurityManager { get; set; }

        public ISerTab Tab
        {
            get => _tab;
            set
            {
                if (_tab != value)
                {
                    _tab = value;
                    RaisePropertyChanged(() => Tab);
                    // ContentSummary is built from the tab's cells, so replacing the tab changes
                    // it.
                    RaisePropertyChanged(() => ContentSummary);
                }
            }
        }

        public ISerCellGridDefinition Layout
        {
            get => _layout;
            set
            {
                if (_layout != value)
                {
                    _layout = value;
                    if (_layout != null)
                    {
                        // A null layout leaves the tab's CurrentLayoutId at its previous value.
                        _tab.CurrentLayoutId = _layout.ID.ToLayoutType();
                    }
                    RaisePropertyChanged(() => Layout);
                    RaisePropertyChanged(() => Tab);
                    RaisePropertyChanged(() => ContentSummary);
                }
            }
        }

        public string Name
        {
            get
            {
                // An empty name is reported as null (default for string).
                if (!string.IsNullOrEmpty(_tab.Name))
                {
                    return _tab.Name;
                }

                return default;
            }

            set
            {
                if (_tab.Name != value)
                {
                    // The comparison above uses the untrimmed value but the stored value is
                    // trimmed, so setting " A" stores "A" and setting " A" again still counts as a
                    // change. The value must be non-null, since TrimStart is called on it.
                    _tab.Name = value.TrimStart();
                    RaisePropertyChanged(() => Name);
                    RaisePropertyChanged(() => Tab);
                }
            }
        }

        public Guid TabID
        {
            get => _tab.SavedID;
            set
            {
                // TabScope depends on this ID because a tab only counts as Global once it has a
                // non-empty saved ID.
                if (_tab.SavedID != value)
                {
                    _tab.SavedID = value;
                    RaisePropertyChanged(() => TabID);
                    RaisePropertyChanged(() => Tab);
                    RaisePropertyChanged(() => TabScope);
                    RaisePropertyChanged(() => ToolTip);
                }
            }
        }

        /// <summary>
        /// The tab's runtime Id, as opposed to TabID, which is the SavedID.
        /// </summary>
        public Guid TabInstanceId => _tab.Id;

        public string LayoutID => Layout?.ID;

        public string KeyboardShortcut
        {
            get => _tab.KeyboardShortcut;
            set
            {
                if (_tab.KeyboardShortcut != value)
                {
                    _tab.KeyboardShortcut = value;
                    RaisePropertyChanged(() => KeyboardShortcut);
                    RaisePropertyChanged(() => Tab);
                }
            }
        }

        public string Description
        {
            get => _tab.Description;
            set
            {
                if (_tab.Description != value)
                {
                    _tab.Description = value;
                    RaisePropertyChanged(() => Description);
                    RaisePropertyChanged(() => Tab);
                }
            }
        }

        public string ShortcutHeader => PhoenixStrings.ShortcutHeader;

        public ISerUser SerUser
        {
            get => _serUser;
            set
            {
                if (_serUser != value)
                {
                    _serUser = value;
                }
            }
        }

        public ISerRepository Repository { get; set; }

        public IWorkspaceManager WorkspaceManager
        {
            get => _workspaceManager;
            private set => _workspaceManager = value;
        }

        public bool HasSaveTabPermission
        {
            get => _hasSaveTabPermission;
            set
            {
                if (_hasSaveTabPermission != value)
                {
                    _hasSaveTabPermission = value;
                    RaisePropertyChanged(() => HasSaveTabPermission);
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, this one raises the notification even when the value has not
        /// changed.
        /// </summary>
        public bool HasSaveCollabTabPermission
        {
            get => _hasSaveCollabTabPermission;
            set
            {
                _hasSaveCollabTabPermission = value;
                RaisePropertyChanged(() => HasSaveCollabTabPermission);
            }
        }

        /// <summary>
        /// Asks the repository again on every read; nothing is cached.
        /// </summary>
        public bool CheckManageViewsPermission => Repository.HasManageViewsPermission();

        public bool SaveAsGlobalTab
        {
            get
            {
                // A tab with no owner counts as global; the getter derives this from Owner every
                // time.
                _saveAsGlobalTab = string.IsNullOrEmpty(_tab.Owner);
                return _saveAsGlobalTab;
            }

            set
            {
                // true clears the owner. false assigns the current user's UPN, or else the user's
                // Name; if both are empty Owner is left as it was, so the getter can still report
                // true afterwards.
                if (value)
                {
                    Owner = null;
                }
                else
                {
                    if (!string.IsNullOrEmpty(SerUser.UPN))
                    {
                        // Assigned through the Owner property so Owner and TabScope notifications
                        // fire when the value differs.
                        Owner = SerUser.UPN;
                    }
                    else if (!string.IsNullOrEmpty(SerUser.Name))
                    {
                        Owner = SerUser.Name;
                    }
                    // A tab with an owner cannot stay collaborative. This does not loop back: the
                    // IsCollaborative setter only touches SaveAsGlobalTab when it turns
                    // collaboration on.
                    IsCollaborative = false;
                }
                _saveAsGlobalTab = value;
                RaisePropertyChanged(() => SaveAsGlobalTab);
                RaisePropertyChanged(() => Owner);
                RaisePropertyChanged(() => TabScope);
                RaisePropertyChanged(() => ToolTip);
                RaisePropertyChanged(() => TabScope);
            }
        }

        public bool IsCollaborative
        {
            get => _isCollaborative;
            set
            {
                // Returning early on an unchanged value keeps IsCollaborativeChanged from firing
                // repeatedly and stops the mutual updates with SaveAsGlobalTab from recursing.
                if (_isCollaborative == value) return;
                _isCollaborative = value;
                if (_isCollaborative)
                {
                    _tab.CollaborationOption = CollaborationOption.Collaborative;
                    // Collaborative tabs are always global, so turning collaboration on clears the
                    // owner through the SaveAsGlobalTab setter.
                    SaveAsGlobalTab = true;
                }
                else
                {
                    _tab.CollaborationOption = CollaborationOption.NotCollaborative;
                }
                RaisePropertyChanged(() => IsCollaborative);
                RaisePropertyChanged(() => TabScope);
                RaisePropertyChanged(() => ToolTip);
                RaisePropertyChanged(() => TabScope);

                OnIsCollaborativeChanged(_isCollaborative);
            }
        }
        /// <summary>
        /// False while TabMode is still null, for example before SetTabModeAsync has finished.
        /// </summary>
        public bool IsSequence => TabMode is SequenceTabModeModel;
        public bool IsRemoteControlled { get; set; }
        /// <summary>
        /// The checks run in priority order: Collaborative wins over everything; Global needs both
        /// an empty owner and a saved ID, so an unsaved ownerless tab falls through; OtherUser
        /// compares owner and current user names after RemoveLocalDomain and is skipped when there
        /// is no current user.
        /// </summary>
        public TabScope TabScope
        {
            get
            {
                if (IsCollaborative)
                {
                    return TabScope.Collaborative;
                }
                if (SaveAsGlobalTab && TabID != Guid.Empty)
                {
                    return TabScope.Global;
                }
                if (_workspaceManager.CurrentUser != null &&
                    _tab.Owner.RemoveLocalDomain() != _workspaceManager.CurrentUser.Name.RemoveLocalDomain())
                {
                    return TabScope.OtherUser;
                }
                return TabScope.None;
            }
        }

        public string Owner
        {
            get => _tab.Owner;
            set
            {
                if (_tab.Owner != value)
                {
                    _tab.Owner = value;
                    RaisePropertyChanged(() => Owner);
                    RaisePropertyChanged(() => TabScope);
                }
            }
        }

        public string ToolTip
        {
            get
            {
                // TabScope.None, and any other value, gives an empty tooltip.
                switch (TabScope)
                {
                    case TabScope.OtherUser:
                        return OtherUserTooltip();
                    case TabScope.Global:
                        return PhoenixStrings.GlobalTooltip;
                    case TabScope.Collaborative:
                        return PhoenixStrings.CollabTabTooltip;
                    default:
                        return string.Empty;
                }
            }
        }

        public string OtherUserTooltip()
        {
            // The tab user's own tooltip is preferred; when it yields no value, the owner-name
            // format string is filled with the friendly or plain owner name.
            var tooltip = Tab?.User?.GetTooltip();
            if (!tooltip.HasValue())
            {
                tooltip = string.Format(PhoenixStrings.OwnerName, OwnerNameOrFriendlyName());
            }

            return tooltip;
        }

        public string OwnerNameOrFriendlyName()
        {
            // The ?? only falls back to Owner when the friendly name is null, not when it is
            // empty.
            return Tab?.OwnerFriendlyName ?? Owner;
        }

        /// <summary>
        /// Recomputed on every read; Tab and Layout setters raise its notification because it
        /// depends on both.
        /// </summary>
        public string ContentSummary => SummarizeTabContent();

        public TabType TabType
        {
            get => _tab.TabType;
            set
            {
                if (_tab.TabType != value)
                {
                    _tab.TabType = value;
                    RaisePropertyChanged(() => TabType);
                    RaisePropertyChanged(() => Tab);
                }
            }
        }

        public string TabTypeGroupHeaderName
        {
            get
            {
                // VideoWall and any unlisted tab type share the video header.
                switch (_tab.TabType)
                {
                    case TabType.Investigation:
                        return PhoenixStrings.TabTypeInvestigationHeader;
                    case TabType.MonitorWall:
                        return PhoenixStrings.TabTypeMonitorWallHeader;
                    case TabType.TrafficXpert:
                        return PhoenixStrings.TabTypeTrafficXpertHeader;
                    case TabType.VideoWall:
                    default:
                        return PhoenixStrings.TabTypeVideoHeader;
                }
            }
        }

        public uint SelectedCellIndex
        {
            get => _tab.ActiveCellIndex;
            set
            {
                if (_tab.ActiveCellIndex != value)
                {
                    _tab.ActiveCellIndex = value;
                    RaisePropertyChanged(() => SelectedCellIndex);
                }
            }
        }

        public DateTime? InvestigationStartTime
        {
            get => _tab.InvestigationStartTime;
            set
            {
                if (_tab.InvestigationStartTime != value)
                {
                    _tab.InvestigationStartTime = value;
                    RaisePropertyChanged(() => InvestigationStartTime);
                }
            }
        }

        public DateTime? InvestigationEndTime
        {
            get => _tab.InvestigationEndTime;
            set
            {
                if (_tab.InvestigationEndTime != value)
                {
                    _tab.InvestigationEndTime = value;
                    RaisePropertyChanged(() => InvestigationEndTime);
                }
            }
        }

        public DateTime? InvestigationCurrentTime
        {
            get => _tab.InvestigationCurrentTime;
            set
            {
                if (_tab.InvestigationCurrentTime != value)
                {
                    _tab.InvestigationCurrentTime = value;
                    RaisePropertyChanged(() => InvestigationCurrentTime);
                }
            }
        }

        public double? InvestigationTimelineZoom
        {
            get => _tab.InvestigationTimelineZoom;
            set
            {
                if (_tab.InvestigationTimelineZoom != value)
                {
                    _tab.InvestigationTimelineZoom = value;
                    NotifyPropertyChanged(nameof(InvestigationTimelineZoom));
                }
            }
        }

        public double? InvestigationTimelineControlRowHeight
        {
            get => _tab.InvestigationTimelineControlRowHeight;
            set
            {
                if (_tab.InvestigationTimelineControlRowHeight != value)
                {
                    _tab.InvestigationTimelineControlRowHeight = value;
                    RaisePropertyChanged(() => InvestigationTimelineControlRowHeight);
                }
            }
        }

        public IList<ISerExportClip> TrimmedClips
        {
            get => _tab.ExportClips;
            set
            {
                // The lists are compared by reference, so assigning a new list with the same clips
                // still counts as a change and notifies.
                if (_tab.ExportClips != value)
                {
                    _tab.ExportClips = value;
                    RaisePropertyChanged(() => TrimmedClips);
                }
            }
        }

        public ExportPlaylistModel ExportPlaylist
        {
            get => _exportPlaylist;
            set
            {
                if (_exportPlaylist != value)
                {
                    _exportPlaylist = value;
                    NotifyPropertyChanged();
                }
            }
        }


        public TabModeModel TabMode
        {
            get => _tabMode;
            set
            {
                if (_tabMode != value)
                {
                    _tabMode = value;
                    // The property names raised after this are those whose values or availability
                    // depend on the mode. HasSaveCollabTabPermission is only notified here, not
                    // recomputed.
                    NotifyPropertyChanged();
                    RaisePropertyChanged(() => TabType);
                    RaisePropertyChanged(() => TabScope);
                    RaisePropertyChanged(() => IsSequence);
                    RaisePropertyChanged(() => HasSaveCollabTabPermission);
                }
            }
        }
        public ObservableCollection<string> Shortcuts
        {
            get
            {
                if (_shortcuts == null)
                {
                    // The list comes from the keyboard shortcut manager; the tab's own shortcut is
                    // put at the front when it is missing, so the list always contains the current
                    // shortcut.
                    _shortcuts = _keyboardShortcutManager.GetKeyboardShortcutsForTabsAndWorkspaces().ToObservableCollection();
                    if (!string.IsNullOrEmpty(KeyboardShortcut) && !_shortcuts.Contains(KeyboardShortcut))
                    {
                        _shortcuts.AddHead(KeyboardShortcut);
                    }
                }

                return _shortcuts;
            }
            set
            {
                if (_shortcuts != value)
                {
                    _shortcuts = value;
                    RaisePropertyChanged(() => Shortcuts);
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                // A tab that has never been saved has no data object to compare against and is
                // never reported dirty.
                if (Tab.SerDataObject == null)
                {
                    return false;
                }

                // The saved object is parsed again on every read of IsDirty. If parsing yields
                // null, the tab counts as dirty.
                var source = SerTab.ParseDataObject(Tab.SerDataObject);

                   // Only these fields are compared, so changes to layout, cells, investigation
                   // times or clips alone do not make the tab dirty.
                   if (source != null
                       && source.Name == Name
                       && source.Description == Description
                       && source.KeyboardShortcut == KeyboardShortcut
                       && source.Owner == Owner
                       && source.TabModeModelSerialized == Tab.TabModeModelSerialized
                       && source.CollaborationOption == Tab.CollaborationOption
                       && source.VideoQuality == Tab.VideoQuality
                       && source.VideoAspectRatio == Tab.VideoAspectRatio
                       && source.CollapseSpaceBetweenCells == Tab.CollapseSpaceBetweenCells)
                   {
                       return false;
                   }

                return true;
            }
        }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    RaisePropertyChanged("IsEditing");
                }
            }
        }

        public VideoQuality VideoQuality
        {
            get => Tab.VideoQuality;
            set
            {
                if(Tab.VideoQuality != value)
                {
                    Tab.VideoQuality = value;
                    RaisePropertyChanged("VideoQuality");
                }
            }
        }

        public VideoAspectRatioMode? VideoAspectRatio
        {
            get => Tab.VideoAspectRatio;
            set
            {
                if (Tab.VideoAspectRatio != value)
                {
                    Tab.VideoAspectRatio = value;
                    RaisePropertyChanged("VideoAspectRatio");
                }
            }
        }

        public bool? CollapseSpaceBetweenCells
        {
            get => Tab.CollapseSpaceBetweenCells;
            set
            {
                if (Tab.CollapseSpaceBetweenCells != value)
                {
                    Tab.CollapseSpaceBetweenCells = value;
                    RaisePropertyChanged("CollapseSpaceBetweenCells");
                }
            }
        }

        public override string ToString()
        {
            return $"{TabType}: {Name}";
        }

        private async Task GetSaveTabPermission()
        {
            try
            {
                // The first part is true when the user is known and IsLocalAdmin is false, or when
                // multiple sites are in use; a null SecurityManager.SerUser leaves only the
                // multiple-sites case. The data object must also allow editing.
                HasSaveTabPermission = (SecurityManager.SerUser?.IsLocalAdmin == false || _loginManager.ConfigurationModel.UseMultipleSites)
                    && ((IModifiableResource)Tab.SerDataObject).CanEdit;
                // Sequence tabs never get collaborative-save permission. IsSequence may still be
                // false here if the tab mode has not been loaded yet.
                HasSaveCollabTabPermission = !IsSequence && await Repository.HasCollabTabPermission();
            }
            catch (Exception ex)
            {
                // Any failure, including a data object that does not implement
                // IModifiableResource, denies saving. HasSaveCollabTabPermission is left at its
                // current value.
                Log.DebugException(ex);
                HasSaveTabPermission = false;
            }
        }

        private string SummarizeTabContent()
        {
            var builder = new StringBuilder();

            var videoCellCount = 0;
            var pluginCellCount = 0;
            if (Layout != null)
            {
                // Only positions present in both the layout and the tab are counted, so at most
                // min(Layout.Cells.Count, Tab.Cells.Count) cells are counted. Example: 4 layout
                // cells and 3 tab cells holding Video, Application and Video give "2 x " + video
                // text + ", " + "1 x " + plugin text.
                for (var i = 0; i < Layout.Cells.Count; i++)
                {
                    if (i >= Tab.Cells.Count)
                        break;

                    switch (Tab.Cells[i].ContentType)
                    {
                        case CellContentType.Application:
                            pluginCellCount++;
                            break;
                        case CellContentType.Video:
                            videoCellCount++;
                            break;
                        case CellContentType.None:
                        default:
                            break;
                    }
                }
            }

            // With no layout, or no video and no application cells, the summary is an empty
            // string.
            if (videoCellCount > 0)
            {
                builder.Append(videoCellCount).Append(" x ").Append(PhoenixStrings.TabSummaryVideo);
            }

            if (pluginCellCount > 0)
            {
                if (videoCellCount > 0)
                {
                    builder.Append(", ");
                }

                builder.Append(pluginCellCount).Append(" x ").Append(PhoenixStrings.TabSummaryPlugin);
            }

            return builder.ToString();
        }

        public bool IsEquivalentTo(ITabDefinitionModel tabDefinition)
        {
            if (tabDefinition == null)
            {
                return false;
            }

            // A model is always equivalent to itself; reference checks come before the
            // field-by-field comparison.
            if (ReferenceEquals(tabDefinition, this))
            {
                return true;
            }

            // Two null layouts are equal by reference and pass. Otherwise both must be non-null
            // and agree on Name and ID.
            if (!ReferenceEquals(tabDefinition.Layout, Layout))
            {
                if (Layout == null || tabDefinition.Layout == null)
                {
                    return false;
                }

                if (((tabDefinition.Layout.Name != Layout.Name) || (tabDefinition.Layout.ID != Layout.ID)))
                {
                    return false;
                }
            }

            // When both models share the same tab object, the tab fields, mode type, cells,
            // sequence settings and clips are not compared at all.
            if (!ReferenceEquals(tabDefinition.Tab, Tab))
            {
                // Cell and clip counts are checked here so the index loops below stay within both
                // lists.
                if (Tab.TabType != tabDefinition.Tab.TabType
                    || Tab.Name != tabDefinition.Tab.Name
                   || Tab.Description != tabDefinition.Tab.Description
                   || Tab.CurrentLayoutId != tabDefinition.Tab.CurrentLayoutId
                   || Tab.KeyboardShortcut != tabDefinition.Tab.KeyboardShortcut
                   || Tab.InvestigationStartTime != tabDefinition.Tab.InvestigationStartTime
                   || Tab.InvestigationEndTime != tabDefinition.Tab.InvestigationEndTime
                   || Tab.InvestigationCurrentTime != tabDefinition.Tab.InvestigationCurrentTime
                   || Tab.InvestigationTimelineZoom != tabDefinition.Tab.InvestigationTimelineZoom
                   || Tab.TabModeModelSerialized != tabDefinition.Tab.TabModeModelSerialized
                   || Tab.Cells.Count != tabDefinition.Tab.Cells.Count
                   || Tab.ExportClips.Count != tabDefinition.Tab.ExportClips.Count
                    || Tab.VideoQuality != tabDefinition.Tab.VideoQuality
                    || Tab.VideoAspectRatio != tabDefinition.Tab.VideoAspectRatio
                    || Tab.CollapseSpaceBetweenCells != tabDefinition.Tab.CollapseSpaceBetweenCells)
                    return false;

                if (!ReferenceEquals(tabDefinition.TabMode, TabMode))
                {
                    // A mode type mismatch only fails when both modes are set; one null mode and
                    // one set mode pass this check.
                    if (tabDefinition.TabMode != null && TabMode != null &&
                        tabDefinition.TabMode.GetType() != TabMode.GetType())
                    {
                        return false;
                    }
                }

                // The branch is chosen from the other model's mode: if it is not a sequence, cells
                // are compared position by position; if it is, sequence settings are compared only
                // when this model's mode is also a sequence, and cells are not compared.
                if (!(tabDefinition.TabMode is SequenceTabModeModel))
                {
                    for (int i = 0; i < Tab.Cells.Count; i++)
                    {
                        var srcCell = Tab.Cells[i];
                        var tgtCell = tabDefinition.Tab.Cells[i];
                        if (srcCell.ContentType != tgtCell.ContentType
                            || srcCell.DataSourceID != tgtCell.DataSourceID
                            || srcCell.PluginID != tgtCell.PluginID
                            || srcCell.PluginKey != tgtCell.PluginKey
                            || srcCell.VideoRotation != tgtCell.VideoRotation)
                            return false;
                    }
                }
                else if (TabMode is SequenceTabModeModel srcSeqMode && tabDefinition.TabMode is SequenceTabModeModel tgtSeqMode)
                {
                    if (srcSeqMode.DwellTime != tgtSeqMode.DwellTime
                        || srcSeqMode.DwellTimeSpan != tgtSeqMode.DwellTimeSpan
                        || srcSeqMode.DwellTimeUnit != tgtSeqMode.DwellTimeUnit
                        || srcSeqMode.ReplacementMethod != tgtSeqMode.ReplacementMethod)
                        return false;
                }

                // Clips are compared in order, so the same clips in a different order are not
                // equivalent.
                for (var i = 0; i < Tab.ExportClips.Count; i++)
                {
                    var srcClip = Tab.ExportClips[i];
                    var tgtClip = tabDefinition.Tab.ExportClips[i];
                    if (!string.Equals(srcClip.Id, tgtClip.Id)
                        || !string.Equals(srcClip.DataSourceId, tgtClip.DataSourceId)
                        || srcClip.StartTime != tgtClip.StartTime
                        || srcClip.EndTime != tgtClip.EndTime)
                    {
                        return false;
                    }
                }
            }

            // The export playlists are compared last, whether or not the tabs are the same object.
            if (!ExportPlaylistModel.IsEquivalent(ExportPlaylist, tabDefinition.ExportPlaylist))
                return false;

            return true;
        }

        public ISerExportClip ToSerExportClip(TrimmedClipModel clipModel)
        {
            // The clip is created by the tab, then filled from the trimmed clip model.
            var serExportClip = _tab.NewExportClip();
            serExportClip.DataSourceId = clipModel.DataSourceID;
            serExportClip.StartTime = clipModel.Start;
            serExportClip.EndTime = clipModel.End;
            // StorageSource.Unknown is stored as null. For example, a clip whose storage source is
            // Unknown gets a null DataStorageSource, and any other value is copied as is.
            serExportClip.DataStorageSource = clipModel.DataStorageSource == StorageSource.Unknown ? (StorageSource?)null : clipModel.DataStorageSource;  
            return serExportClip;
        }
        public void PrepareForSerialization(TabViewModelBase tabViewModel)
        {
            // Set Export Playlist serialized string for saving to tab configuration file
            if (ExportPlaylist != null && Tab != null)
            {
                // Each step has its own try block, so a failure is logged and the later steps
                // still run; the tab keeps its previous serialized value for a step that failed.
                try
                {
                    Tab.ExportPlaylistModelSerialized = SerializationHelper.SerializeObjectUsingJsonConvert(ExportPlaylist);
                }
                catch (Exception e)
                {
                    Log.WarnException("Error serializing playlist", e);
                }
            }

            // set TabMode serialized string for saving to tab configuration file
            if (TabMode != null && Tab != null)
            {
                try
                {
                    // When TabMode is null, the tab keeps whatever TabModeModelSerialized it
                    // already had, and IsDirty compares that value.
                    Tab.TabModeModelSerialized = TabMode.SerializeTabModeModel();
                }
                catch (Exception ex)
                {
                    Log.WarnException("Error serializing tab mode", ex);
                }
            }

            if (tabViewModel is InvestigationTabViewModel investigationTabViewModel)
            {
                try
                {
                    // Replaces the tab's ExportClips with a new list built from the view model's
                    // trimmed clips through ToSerExportClip.
                    TrimmedClips = investigationTabViewModel.TrimmedClips.Select(c => ToSerExportClip(c)).ToList();
                }
                catch (Exception ex)
                {
                    Log.WarnException("Error serializing Trimmed Clips", ex);
                }

                // Store the investigation times from playback manager
                //Note: Do it from here for investigation type when preparing for serialization so that when they save the current positions is saved. 
                if (investigationTabViewModel.CurrentSyncPlaybackManager != null)
                {
                    // The start and end of the sync playback manager's range and its position are
                    // copied into the tab. Without a playback manager, the investigation times
                    // stay as they were.
                    InvestigationStartTime = investigationTabViewModel.CurrentSyncPlaybackManager.Range.Start;
                    InvestigationEndTime = investigationTabViewModel.CurrentSyncPlaybackManager.Range.End;
                    InvestigationCurrentTime = investigationTabViewModel.CurrentSyncPlaybackManager.Position;
                }
            }
        }
        
        public ISerPlaybackState CurrentSyncPlaybackState
        {
            get => Tab.CurrentSyncPlaybackState;
            set
            {
                // Notifies on every assignment, even if the same state is set again.
                Tab.CurrentSyncPlaybackState = value;
                RaisePropertyChanged("CurrentSyncPlaybackState");
            }
        }

        public async Task SetExportPlaylistAsync(bool reload = false)
        {
            // Without reload, the method returns early when a playlist is already loaded and has
            // no clips. A loaded playlist that has clips, or no playlist at all, goes on to be
            // rebuilt from the serialized string.
            if (!reload && ExportPlaylist != null && ExportPlaylist.Clips.Count == 0)
            {
                Log.Debug("cancelling reload.");
                return;
            }

            if (_tab != null && _tab.ExportPlaylistModelSerialized.HasValue())
            {
                try
                {
                    // If deserialization yields null, reading Clips throws and is caught below;
                    // the null playlist is then replaced by an empty one.
                    ExportPlaylist = await SerializationHelper.DeserializeObjectUsingJsonConvertAsync<ExportPlaylistModel>(_tab.ExportPlaylistModelSerialized);
                    // All clip data sources are fetched in one call by ID and then matched to each
                    // clip in the loop below.
                    var dataSources = await SecurityManager.SerSystem.GetDataSourcesByIdsAsync(ExportPlaylist.Clips.Select(ec => ec.DataSourceID));

                    foreach (var clip in ExportPlaylist.Clips)
                    {
                        // DateTime.MinValue marks an unset saved bound, so it is filled from the
                        // clip's current Start or End.
                        if (clip.SavedStart == DateTime.MinValue)
                        {
                            clip.SavedStart = clip.Start;
                        }
                        if (clip.SavedEnd == DateTime.MinValue)
                        {
                            clip.SavedEnd = clip.End;
                        }

                        clip.DataSource = dataSources.FirstOrDefault(ds => ds.ID == clip.DataSourceID);
                        if (clip.DataSource != null)
                        {
                            await clip.DataSource.UpdateResourceMeta();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure after the assignment above leaves the deserialized playlist in
                    // place, with data sources attached only to the clips handled before the
                    // failure.
                    Log.WarnException("Error loading playlist", ex);
                }
            }

            // Guarantees a non-null playlist after the call, even when nothing was serialized or
            // loading failed.
            if (ExportPlaylist == null)
            {
                ExportPlaylist = new ExportPlaylistModel();
            }
        }


        public async Task SetTabModeAsync(Type forceUpdateModeType = null)
        {
            // Without a forced type the mode is loaded only once; a non-null TabMode ends the call
            // before the collaboration flag and collab permission below are recomputed.
            if (forceUpdateModeType == null && TabMode != null)
            {
                Log.Debug("cancelling reload.");
                return;
            }

            // ForceUpdateModeType
            if (forceUpdateModeType != null)
            {
                // copy the existing tab mode
                TabModeModel existing = TabMode;
                if (existing != null)
                {
                    // An investigation mode may only be replaced by the same type; this exception
                    // is not caught here and reaches the caller.
                    if (existing.GetType() != forceUpdateModeType && existing is InvestigationTabModeModel)
                    { throw new NotSupportedException("Switching Investigation tab mode is not supported."); }

                    // The new mode needs a public parameterless constructor for Activator. It is
                    // assigned before CopyTo, so the TabMode notifications fire before the old
                    // settings are copied in.
                    TabMode = Activator.CreateInstance(forceUpdateModeType) as TabModeModel;
                    existing.CopyTo(TabMode);
                }
                else
                {
                    Log.Debug("forceUpdateModeType cannot be used if TabMode has not been set.");
                }
            }
            // Set TabMode from serialized tab mode model
            else if (_tab != null && _tab.TabModeModelSerialized.HasValue())
            {
                try
                {
                    TabMode = _tab.TabModeModelSerialized.DeserializeTabModeModel();
                    if (TabMode is SequenceTabModeModel sequenceTabMode)
                    {
                      // Iterating over a ToList copy lets data sources that can no longer be found
                      // be removed from the live collection inside the loop.
                      foreach (var ds in sequenceTabMode.DataSources.ToList())
                      {
                        if (ds.SerDataSource == null)
                        {
                          // Only entries without a resolved data source are looked up; the ones
                          // found get their name and number refreshed from the repository.
                          ds.SerDataSource = await SecurityManager.Repository.DataSources.GetDataSourceAsync(ds.ID, false);
                          if(ds.SerDataSource == null)
                          {
                            sequenceTabMode.DataSources.Remove(ds);
                          }
                          else
                          {
                            ds.Name = ds.SerDataSource.Name;
                            ds.Number = ds.SerDataSource.Number;
                          }
                        }
                      }
                    }
                }
                catch (Exception ex)
                {
                    Log.WarnException("Error loading tab mode", ex);
                }
            }

            // TabMode will be null if TabType has no defined Tab Mode or if deserialization failed
            if (TabMode == null)
            {
                // The default mode is chosen by tab type first, then by the collaboration flag
                // taken from the tab in the constructor; for example a collaborative TrafficXpert
                // tab still gets a TrafficXpert mode.
                if (TabType == TabType.TrafficXpert)
                {
                    TabMode = new TrafficXpertTabModeModel();
                }
                else if (IsCollaborative)
                {
                    TabMode = new CollabTabModeModel();
                }
                else
                {
                    TabMode = new NormalTabModeModel();
                }
            }
            // A failure while filling a sequence is logged and the mode is kept as loaded.
            if (TabMode is SequenceTabModeModel sequenceMode)
            {
                try
                {
                    await AutoPopulateDataSources(sequenceMode);
                }
                catch (Exception ex)
                {
                    Log.WarnException("Error auto-populating datasources.", ex);
                }
            }

            // Collaboration now follows the mode type: a collab mode turns it on (clearing Owner
            // via SaveAsGlobalTab), and any other mode turns it off and writes NotCollaborative to
            // the tab.
            IsCollaborative = TabMode is CollabTabModeModel;
            // The repository is asked only for non-sequence modes.
            HasSaveCollabTabPermission = IsSequence ? false : await Repository.HasCollabTabPermission();
        }

        private async Task AutoPopulateDataSources(SequenceTabModeModel sequenceMode)
        {
            // Cells are scanned in order and each data source ID is added at most once, because
            // the Any check sees entries added earlier in the loop. Example: cells A, B, A with B
            // already in the sequence add only A.
            foreach (var dsID in Tab.Cells.Select(c => c.DataSourceID))
            {
                if (dsID.HasValue() && !sequenceMode.DataSources.Any(ds => string.Equals(ds.ID, dsID)))
                {
                    // Empty IDs are skipped above, and IDs the repository cannot resolve are
                    // skipped here.
                    var ds = await Repository.DataSources.GetDataSourceAsync(dsID, false);
                    if (ds != null)
                    {
                        sequenceMode.DataSources.Add(new IxmeriaDataSourceModel(ds));
                    }
                }
            }
        }

        protected virtual void OnIsCollaborativeChanged(bool isCollaborative)
        {
            IsCollaborativeChanged?.Invoke(this, new EventArgs<bool>(isCollaborative));
        }

        public object Clone()
        {
            // The tab is cloned, while the layout, user and managers are shared with this model.
            // The constructor starts its own permission check and tab-mode load on the clone.
            var clone = new TabDefinitionModel((ISerTab)Tab.Clone(), Layout, SerUser, SecurityManager, WorkspaceManager, _keyboardShortcutManager, _loginManager)
            {
                IsRemoteControlled = this.IsRemoteControlled,
                TrimmedClips = TrimmedClips.Select(clip => (ISerExportClip)clip.Clone()).ToList(),
            };

            // The copied mode is assigned after the constructor has started its own load.
            // ExportPlaylist is not copied, so the clone's playlist starts as null.
            if (this.TabMode != null)
            {
                clone.TabMode = Activator.CreateInstance(this.TabMode.GetType()) as TabModeModel;
                this.TabMode.CopyTo(clone.TabMode);
            }

            return clone;
        }

        public void SyncTabModeToView()
        {
            // Raises TabMode again without replacing the object, which the setter's reference
            // check would ignore, so bindings re-read a mode whose contents have changed.
            RaisePropertyChanged(() => TabMode);
        }
    }
}
