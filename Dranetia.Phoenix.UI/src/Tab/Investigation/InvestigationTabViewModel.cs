/*
 * Runs an investigation tab. The tab's cell definitions are padded to nine: the active layout
 * shows the first ones as cell view models, and the rest are overflow cells kept only as
 * definitions. All cells play together under one investigation sync playback manager. Sources
 * dropped on cells or on the timeline are given cell indices through a per-cell drop status list
 * and GetNextDropCellIndex, then loaded by PopAndLoadDataSources into visible cells or written
 * into overflow definitions. Export and trimmed clips are read from the tab definition on load,
 * and trimmed-clip changes are written back and re-check dirty state. Hover flags set by enter and
 * leave commands feed UpdateClipTrimCursor, and Cleanup removes the handlers the constructor adds.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using CollectionExtensions = Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Clips;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback.Notification;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// An investigation is similar to a Flex tab. It is a collection of cells, with a playback manager.
    /// </summary>
    public class InvestigationTabViewModel :
        TabViewModel,
        IDragSource,
        IEditBookmarkView
    {
        /// <summary>
        /// Handles adding, modifying, deleting and previewing export clips and most timeline and
        /// clip mouse gestures. The tab forwards those relay commands and the clip added and failed
        /// messages straight to it.
        /// </summary>
        protected readonly ExportClipHelper _exportClipHelper;

        /// <summary>Helper class maintains the mapping from Cells to CellIndices.</summary>
        private readonly CellIndexComparer _cellIndexComparer = new CellIndexComparer();

        /// <summary>Helper for handling clip bookmarks.</summary>
        protected readonly ClipBookmarkHelper _clipBookmarkHelper;

        /// <summary>Service to get security related data</summary>
        private readonly ISecurityManager _securityManager;

        /// <summary>Service for handling "jump to time" commands.</summary>
        private readonly INavigationManager _navigationManager;

        /// <summary>Authorization check for adding, editing, and deleting private bookmarks.</summary>
        private bool _hasAddPrivateBookmarkPermission = false;

        /// <summary>
        /// Hover flags, one per timeline part. Each is set by a matching mouse enter or leave
        /// command and read only by UpdateClipTrimCursor, which picks the cursor from their
        /// combination.
        /// </summary>
        private bool _isMouseOverTimelineControl;
        private bool _isMouseOverClipLeftThumb;
        private bool _isMouseOverASelectedClip;
        private bool _isMouseOverClipDropdown;
        private bool _isMouseOverClipRightThumb;
        private bool _isMouseOverTimelineThumb;

        /// <summary>
        /// Construtor for InvestigationTabViewModel.
        /// </summary>
        /// <param name="viewModelContext">not null</param>
        /// <param name="exportViewModel"></param>
        /// <param name="tabEnvironment">not null</param>
        public InvestigationTabViewModel(ViewModelContext viewModelContext,
            ExportViewModel exportViewModel,
            InvestigationTabEnvironment tabEnvironment)
            : base(viewModelContext, tabEnvironment)
        {
            // Built before any command because most relay commands below are created from its
            // instance methods, and creating a delegate needs a live instance.
            this._exportClipHelper = new ExportClipHelper(
                this,
                tabEnvironment.GlobalWindowManager,
                tabEnvironment.SecurityManager,
                tabEnvironment.ClipManager,
                tabEnvironment.Dispatcher);

            // Disposed in Cleanup. MouseRightButtonUp asks it for the bookmark icon under the
            // pointer.
            _clipBookmarkHelper = new ClipBookmarkHelper(
                tabEnvironment.BookmarkManager,
                this,
                tabEnvironment.ModalDialogService,
                tabEnvironment.CustomUiComponent);
            _securityManager = tabEnvironment.SecurityManager;
            _navigationManager = tabEnvironment.NavigationManager;

            this._exportViewModel = exportViewModel;

            // Drag and drop onto the timeline is handled by this class, while the clip mouse
            // gestures further down go to the export helper.
            this.TimelineDropCommand = new RelayCommand<DragEventArgs>(this.ExecuteTimelineDropCommand);

            this.TimelineDragEnterCommand = new RelayCommand<DragEventArgs>(this.ExecuteTimelineDragEnterCommand);

            this.TimelineDragOverCommand = new RelayCommand<DragEventArgs>(this.ExecuteTimelineDragOverCommand);

            this.TimelineDragLeaveCommand = new RelayCommand<DragEventArgs>(this.ExecuteTimelineDragLeaveCommand);

            // Each clip command pairs a helper execute method with the helper's can-execute check,
            // so the rules for enabling these commands live in the helper.
            this.AddExportClipCommand = new RelayCommand<TrimmedClipModel>(this._exportClipHelper.ExecuteAddExportClipCommand,
                this._exportClipHelper.CanExecuteAddExportClipCommand);
            this.ModifyExportClipCommand = new RelayCommand<TrimmedClipModel>(
                this._exportClipHelper.ExecuteModifyExportClipCommand,
                this._exportClipHelper.CanExecuteModifyExportClipCommand);
            this.DeleteExportClipCommand = new RelayCommand<TrimmedClipModel>(this._exportClipHelper.ExecuteDeleteExportClipCommand,
                this._exportClipHelper.CanExecuteDeleteExportClipCommand);
            this.AddExportClipToPlaylistCommand = new RelayCommand<TrimmedClipModel>(this._exportClipHelper.ExecuteAddExportClipToPlaylistCommand,
                this._exportClipHelper.CanExecuteAddExportClipToPlaylistCommand);
            this.AddClipToDefaultStorageCommand = new RelayCommand<TrimmedClipModel>(this._exportClipHelper.ExecuteAddClipToDefaultStorageCommand,
                this._exportClipHelper.CanExecuteAddClipToDefaultStorageCommand);

            // These mouse commands carry no logic of their own here: the event arguments pass
            // unchanged to the export helper.
            this.TimelineMouseMoveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteTimelineMouseMoveCommand);
            this.TimelineMouseLeaveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteTimelineMouseLeaveCommand);
            this.ClipTrimAreaMouseMoveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteClipTrimAreaMouseMoveCommand);
            this.ClipTrimAreaMouseLeaveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteClipTrimAreaMouseLeaveCommand);
            this.TimelineMouseDownCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteTimelineMouseDownCommand);
            this.ExportClipPreviewMouseDownCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteExportClipPreviewMouseDownCommand);
            this.ExportClipMouseDownCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteExportClipMouseDownCommand);
            this.ExportClipMouseMoveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteExportClipMouseMoveCommand);
            this.ExportClipMouseUpCommand = new RelayCommand<MouseButtonEventArgs>(this._exportClipHelper.ExecuteExportClipMouseUpCommand);
            this.TimelineClipsCellMouseMoveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteTimelineClipsCellMouseMoveCommand);
            this.TimelineClipsCellMouseLeaveCommand = new RelayCommand<MouseEventArgs>(this._exportClipHelper.ExecuteTimelineClipsCellMouseLeaveCommand);
            this.ExportClipLoadedCommand = new RelayCommand<object>(this._exportClipHelper.ExecuteExportClipLoadedCommand);

            // Saves in place or falls back to Save As, as decided in
            // ExecuteSaveInvestigationCommand.
            this.SaveInvestigationCommand = new RelayCommand(this.ExecuteSaveInvestigationCommand);

            // Each enter or leave command below sets one hover flag and then recomputes the
            // cursor.
            this.MouseEnterClipDropdownCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseEnterClipDropdownCommand);
            this.MouseLeaveClipDropdownCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseLeaveClipDropdownCommand);

            this.MouseEnterTimelineThumbCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseEnterTimelineThumbCommand);
            this.MouseLeaveTimelineThumbCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseLeaveTimelineThumbCommand);

            this.MouseEnterTimelineControlCommand = new RelayCommand<MouseEventArgs>(this.ExecuteTimelineCellMouseEnterCommand);
            this.MouseLeaveTimelineControlCommand = new RelayCommand<MouseEventArgs>(this.ExecuteTimelineCellMouseLeaveCommand);

            this.MouseEnterClipLeftThumbCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseEnterClipLeftThumbCommand);
            this.MouseLeaveClipLeftThumbCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseLeaveClipLeftThumbCommand);

            this.MouseEnterClipRightThumbCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseEnterClipRightThumbCommand);
            this.MouseLeaveClipRightThumbCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseLeaveClipRightThumbCommand);

            this.MouseEnterClipCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseEnterClipCommand);
            this.MouseLeaveClipCommand = new RelayCommand<MouseEventArgs>(this.ExecuteMouseLeaveClipCommand);

            this.ShowClipDetailsCommand = new RelayCommand<ContextMenu>(ClipDetailsViewModel.ExecuteShowClipDetailsCommand);

            // All three subscriptions are removed again in Cleanup. The property handler keeps
            // cell highlights and save status in step, the collection handler mirrors trimmed
            // clips into the tab definition, and the range handler passes the sync range to every
            // video cell.
            this.PropertyChanged += InvestigationTabViewModel_PropertyChanged;
            this.TrimmedClips.CollectionChanged += TrimmedClips_CollectionChanged;
            this.CurrentSyncPlaybackManager.DateTimeRangeChangedEvent += this.CurrentSyncPlaybackManager_DateTimeRangeChangedEvent;

            // An update to export clip data only re-evaluates the dirty state. Clip added and
            // failed results go to the export helper.
            Messenger.Register<UpdateExportClipSerDataMessage>(this, UpdateExportClipSerDataMessageReceived);
            Messenger.Register<ClipAddedMessage>(this, this._exportClipHelper.ClipAddedMessageReceived);
            Messenger.Register<ClipFailedMessage>(this, this._exportClipHelper.ClipFailedMessageReceived);

            // Pads the definition's cell list up to nine entries so the drop code can index
            // overflow cells up to 8. A definition holding 4 cells gets 5 new ones from the
            // workspace manager, and one with nine or more is left unchanged.
            if (this.TabDefinition != null && this.TabDefinition.Tab != null)
            {
                while (this.TabDefinition.Tab.Cells.Count < MAX_INVESTIGATION_CELL_COUNT)
                {
                    this.TabDefinition.Tab.Cells.Add(this.WorkspaceManager.CreateCell());
                }
            }

            // Claims the shared export view model only when no tab has claimed it yet.
            if (this.ExportViewModel != null && this.ExportViewModel.TabViewModel == null)
            {
                this.ExportViewModel.TabViewModel = this;
            }

            // The permission query is started without being awaited, so UserCanExport stays false
            // until it answers. ClipsLoaded stays false until LoadTabDefinitionContentAsync has
            // filled the clip lists.
            this.SetExportPermissionAsync().RunAsync();
            this.ClipsLoaded = false;
        }

        /// <summary>
        /// The timeline control flag is checked in UpdateClipTrimCursor before every clip flag, so
        /// while it is set the cursor is an arrow whatever clip lies below.
        /// </summary>
        private void ExecuteTimelineCellMouseEnterCommand(MouseEventArgs obj)
        {
            this._isMouseOverTimelineControl = true;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteTimelineCellMouseLeaveCommand(MouseEventArgs obj)
        {
            this._isMouseOverTimelineControl = false;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseLeaveClipLeftThumbCommand(MouseEventArgs obj)
        {
            this._isMouseOverClipLeftThumb = false;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseEnterClipLeftThumbCommand(MouseEventArgs obj)
        {
            this._isMouseOverClipLeftThumb = true;
            UpdateClipTrimCursor(obj);
        }

        /// <summary>
        /// The flag is cleared first, so entering an unselected clip or an element without a clip
        /// data context never leaves an earlier true in place. Only a clip selected in the timeline
        /// turns on the grab and scale cursors.
        /// </summary>
        private void ExecuteMouseEnterClipCommand(MouseEventArgs e)
        {
            this._isMouseOverASelectedClip = false;
            var frameworkElement = e.Source as FrameworkElement;
            if (frameworkElement != null)
            {
                var clip = frameworkElement.DataContext as TrimmedClipModel;
                if (clip != null)
                {
                    if (clip.IsSelectedInTimeline)
                    {
                        this._isMouseOverASelectedClip = true;
                    }
                }
            }
            UpdateClipTrimCursor(e);
        }

        private void ExecuteMouseLeaveClipCommand(MouseEventArgs obj)
        {
            this._isMouseOverASelectedClip = false;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseEnterClipDropdownCommand(MouseEventArgs obj)
        {
            this._isMouseOverClipDropdown = true;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseLeaveClipDropdownCommand(MouseEventArgs obj)
        {
            this._isMouseOverClipDropdown = false;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseLeaveClipRightThumbCommand(MouseEventArgs obj)
        {
            this._isMouseOverClipRightThumb = false;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseEnterClipRightThumbCommand(MouseEventArgs obj)
        {
            this._isMouseOverClipRightThumb = true;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseEnterTimelineThumbCommand(MouseEventArgs obj)
        {
            this._isMouseOverTimelineThumb = true;
            UpdateClipTrimCursor(obj);
        }

        private void ExecuteMouseLeaveTimelineThumbCommand(MouseEventArgs obj)
        {
            this._isMouseOverTimelineThumb = false;
            UpdateClipTrimCursor(obj);
        }

        /// <summary>
        /// Awaiting an empty action at Background priority returns only after the dispatcher has
        /// worked through its queued work of higher priority, such as layout and render. The base
        /// load therefore starts after the view has been laid out.
        /// </summary>
        protected override async Task LoadTabAsyncInternal(CancellationToken cancellationToken)
        {
            // Load the investigation datasources and zones here asnychronously
            // Need to wait for the 'empty' layout
            await Dispatcher.InvokeAsync(() =>
            {

            },
                DispatcherPriority.Background);

            await base.LoadTabAsyncInternal(cancellationToken);
        }

        public override Task UnloadTabAsync()
        {
            return base.UnloadTabAsync();
        }

        /// <summary>
        /// Cleans the export view model and sets the selected clip to null, which also clears every
        /// timeline clip's selection flag. It then removes the constructor's three event handlers,
        /// disposes the sync playback manager and the bookmark helper, and lets the base finish.
        /// </summary>
        public override void Cleanup()
        {
            Log.Debug(this.DisplayName);

            this._exportViewModel.Cleanup();
            this.SelectedTimelineClip = null;
            this.PropertyChanged -= InvestigationTabViewModel_PropertyChanged;
            this.TrimmedClips.CollectionChanged -= TrimmedClips_CollectionChanged;
            this.CurrentSyncPlaybackManager.DateTimeRangeChangedEvent -= this.CurrentSyncPlaybackManager_DateTimeRangeChangedEvent;

            if (this.CurrentSyncPlaybackManager != null)
            {
                this.CurrentSyncPlaybackManager.Dispose();
            }
            _clipBookmarkHelper.Dispose();
            base.Cleanup();
        }

        private string _investigationName;
        /// <summary>
        /// Outside edit mode, an empty name falls back to DisplayName and that value is kept for
        /// later reads. In edit mode the stored text, even if empty, is returned as it is.
        /// </summary>
        public string InvestigationName
        {
            get
            {
                if (!this.InvestigationNameIsInEditMode)
                {
                    if (String.IsNullOrEmpty(this._investigationName))
                    {
                        this._investigationName = DisplayName;
                    }
                }
                return _investigationName;
            }

            set
            {
                // The comparison uses the raw value, but only leading whitespace is removed before
                // storing, so "  Case 7 " is stored as "Case 7 ". ValidateOnSave trims both ends
                // when it checks the name.
                if (this._investigationName != value)
                {
                    // strip leading whitespace
                    this._investigationName = value.TrimStart();
                    this.NotifyPropertyChanged("InvestigationName");
                }
            }
        }

        private bool _investigationNameIsInEditMode = false;
        /// <summary>
        /// Leaving edit mode lets the getter fall back to DisplayName again, and Save As leaves
        /// edit mode before it starts.
        /// </summary>
        public bool InvestigationNameIsInEditMode
        {
            get
            {
                return this._investigationNameIsInEditMode;
            }
            set
            {
                this.Set(ref this._investigationNameIsInEditMode, value);
            }
        }

        /// <summary>
        /// Used as the display name while the tab has no saved name of its own.
        /// </summary>
        protected override string GetDefaultName()
        {
            return PhoenixStrings.TabUntitledInvestigationLabel;
        }

        /// <summary>
        /// True between an accepted drag enter and the drop, leave or drag completion. Drag over
        /// recalculates the drop row only while it is set, and it blocks the trim-mode cursor.
        /// </summary>
        private bool _isTimelineDropTarget;
        public bool IsTimelineDropTarget
        {
            get
            {
                return this._isTimelineDropTarget;
            }
            set
            {
                this.Set(ref this._isTimelineDropTarget, value);
            }
        }

        /// <summary>
        /// -1 means no row is targeted. Every change reaches
        /// InvestigationTabViewModel_PropertyChanged, which sets IsDropTarget on the cell whose
        /// definition index equals the new value and clears it on the others.
        /// </summary>
        private int _timelineDropIndex = -1;
        public int TimelineDropIndex
        {
            get
            {
                return this._timelineDropIndex;
            }
            set
            {
                if (this.Set(ref this._timelineDropIndex, value))
                {
                    Log.Debug(String.Format("{0}", value));
                }
            }
        }

        /// <summary>
        /// Investigation tabs offer their own layout list, which IsAllowedLayoutById also checks
        /// against.
        /// </summary>
        public override ObservableCollection<ISerCellGridDefinition> Layouts
        {
            get
            {
                return LayoutManager.InvestigationLayouts;
            }
        }

        /// <summary>
        /// Counts cells whose exact type is not EmptyCellViewModel, so a subclass of
        /// EmptyCellViewModel would be counted as a source. With four cells, one of them empty, the
        /// text is 3 followed by the localized label. AddCellViewModel and RemoveCellViewModelAt
        /// raise its change notice.
        /// </summary>
        public string TimelineSourceSummary
        {
            get
            {
                var sourceCount = this.CellViewModels.Count(cell => cell.GetType() != typeof(EmptyCellViewModel));
                return String.Format("{0} {1}", sourceCount, PhoenixStrings.TimelineControlSourceSummary);
            }
        }

        private bool _isTimelineScrubbing;
        /// <summary>
        /// While true, CanStartDrag refuses to start a cell drag from the timeline.
        /// </summary>
        public bool IsTimelineScrubbing
        {
            get
            {
                return this._isTimelineScrubbing;
            }
            set
            {
                this.Set(ref this._isTimelineScrubbing, value);
            }
        }

        private ExportViewModel _exportViewModel;
        /// <summary>
        /// The setter raises a change notice even when the same instance is assigned again.
        /// </summary>
        public ExportViewModel ExportViewModel
        {
            get
            {
                return this._exportViewModel;
            }
            set
            {
                this._exportViewModel = value;
                this.NotifyPropertyChanged("ExportViewModel");
            }
        }

        private InvestigationPlaybackBarViewModel _playbackBarViewModel;
        /// <summary>
        /// The view model of the tab's playback bar, created from the container the first time the bar asks for it.
        /// </summary>
        public InvestigationPlaybackBarViewModel PlaybackBarViewModel =>
            _playbackBarViewModel ?? (_playbackBarViewModel = ViewModelLocator.LocateViewModel<InvestigationPlaybackBarViewModel>());

        private ObservableCollection<TrimmedClipModel> _trimmedClips = new ObservableCollection<TrimmedClipModel>();
        /// <summary>
        /// Clips trimmed on the timeline. Each change to this collection is mirrored into
        /// TabDefinition.TrimmedClips by TrimmedClips_CollectionChanged.
        /// </summary>
        public ObservableCollection<TrimmedClipModel> TrimmedClips
        {
            get
            {
                return this._trimmedClips;
            }
            private set
            {
                if (this._trimmedClips != value)
                {
                    this._trimmedClips = value;
                    this.NotifyPropertyChanged("TrimmedClips");
                }
            }
        }

        private IRangedObservableCollection<TrimmedClipModel> _allTimelineClips = new RangedObservableCollection<TrimmedClipModel>();
        /// <summary>
        /// Export playlist clips followed by trimmed clips, filled once by
        /// LoadTabDefinitionContentAsync. SelectedTimelineClip walks this list to set selection
        /// flags, and InitSyncPlaybackState centres the first window on its first clip.
        /// </summary>
        public IRangedObservableCollection<TrimmedClipModel> AllTimelineClips
        {
            get
            {
                return this._allTimelineClips;
            }
            private set
            {
                if (this._allTimelineClips != value)
                {
                    this._allTimelineClips = value;
                    this.NotifyPropertyChanged("AllTimelineClips");
                }
            }
        }

        private TrimmedClipModel _selectedTimelineClip;
        public TrimmedClipModel SelectedTimelineClip
        {
            get
            {
                return this._selectedTimelineClip;
            }
            // The adding and modifying flags are cleared only on a real change, but the selection
            // flags are rewritten on every assignment. Assigning the same clip again therefore
            // still sets its flag and clears the others, and null clears every flag.
            set
            {
                if (this._selectedTimelineClip != value)
                {
                    this._selectedTimelineClip = value;
                    this.NotifyPropertyChanged("SelectedTimelineClip");
                    this.UserIsAddingExportClip = false;
                    this.UserIsModifyingExportClip = false;
                }

                foreach (var clip in this.AllTimelineClips)
                {
                    if (clip != null)
                    {
                        clip.IsSelectedInTimeline = clip == value;
                    }
                }
            }
        }

        private ClipTrimMode _toggledClipTrimMode;
        /// <summary>
        /// A change refreshes the cursor without mouse arguments, so in Move mode the open grabber
        /// is shown, not the pressed one.
        /// </summary>
        public ClipTrimMode ToggledClipTrimMode
        {
            get
            {
                return this._toggledClipTrimMode;
            }
            set
            {
                if (this._toggledClipTrimMode != value)
                {
                    this._toggledClipTrimMode = value;
                    this.NotifyPropertyChanged("ToggledClipTrimMode");
                    UpdateClipTrimCursor(null);
                }
            }
        }

        private ClipTrimMode _currentClipTrimMode;
        /// <summary>
        /// Chooses the cursor in UpdateClipTrimCursor when no hover flag applies. CanStartDrag lets
        /// a cell drag start only in Normal mode.
        /// </summary>
        public ClipTrimMode CurrentClipTrimMode
        {
            get
            {
                return this._currentClipTrimMode;
            }
            set
            {
                if (this._currentClipTrimMode != value)
                {
                    this._currentClipTrimMode = value;
                    this.NotifyPropertyChanged("CurrentClipTrimMode");
                    UpdateClipTrimCursor(null);
                }
            }
        }

        private bool _userIsAddingExportClip;
        /// <summary>
        /// While true, cell drags cannot start and the trim-mode cursor is not applied. It is reset
        /// to false whenever the selected timeline clip changes.
        /// </summary>
        public bool UserIsAddingExportClip
        {
            get
            {
                return this._userIsAddingExportClip;
            }
            set
            {
                if (this._userIsAddingExportClip != value)
                {
                    this._userIsAddingExportClip = value;
                    this.NotifyPropertyChanged("UserIsAddingExportClip");
                }
            }
        }

        private bool _userIsModifyingExportClip;
        /// <summary>
        /// While true, cell drags cannot start. It is reset to false whenever the selected timeline
        /// clip changes.
        /// </summary>
        public bool UserIsModifyingExportClip
        {
            get
            {
                return this._userIsModifyingExportClip;
            }
            set
            {
                if (this._userIsModifyingExportClip != value)
                {
                    this._userIsModifyingExportClip = value;
                    this.NotifyPropertyChanged("UserIsModifyingExportClip");
                }
            }
        }

        private bool _userCanExport;
        /// <summary>
        /// Set by SetExportPermissionAsync. While false, UpdateClipTrimCursor applies no trim-mode
        /// cursor.
        /// </summary>
        public bool UserCanExport
        {
            get
            {
                return this._userCanExport;
            }
            set
            {
                if (this._userCanExport != value)
                {
                    this._userCanExport = value;
                    this.NotifyPropertyChanged("UserCanExport");
                }
            }
        }

        private bool _userIsRetrimmingExportClip;
        public bool UserIsRetrimmingExportClip
        {
            get
            {
                return this._userIsRetrimmingExportClip;
            }
            set
            {
                if (this._userIsRetrimmingExportClip != value)
                {
                    this._userIsRetrimmingExportClip = value;
                    this.NotifyPropertyChanged("UserIsRetrimmingExportClip");
                }
            }
        }

        private bool _userIsPreviewingExportClip;
        public bool UserIsPreviewingExportClip
        {
            get
            {
                return this._userIsPreviewingExportClip;
            }
            set
            {
                if (this._userIsPreviewingExportClip != value)
                {
                    this._userIsPreviewingExportClip = value;
                    this.NotifyPropertyChanged("UserIsPreviewingExportClip");
                }
            }
        }

        private bool _userCanChangeRange = true;
        /// <summary>
        /// Starts true.
        /// </summary>
        public bool UserCanChangeRange
        {
            get
            {
                return this._userCanChangeRange;
            }
            set
            {
                if (this._userCanChangeRange != value)
                {
                    this._userCanChangeRange = value;
                    this.NotifyPropertyChanged("UserCanChangeRange");
                }
            }
        }

        private bool _clipsLoaded;
        /// <summary>
        /// Set false in the constructor and true only at the end of the first
        /// LoadTabDefinitionContentAsync that finds no export playlist.
        /// </summary>
        public bool ClipsLoaded
        {
            get
            {
                return this._clipsLoaded;
            }
            set
            {
                this.Set(ref this._clipsLoaded, value);
            }
        }

        /// <summary>
        /// Both layout steppers use the investigation layout sequence keyed by the current layout's
        /// ID, so the tab moves only among layouts that IsAllowedLayoutById accepts.
        /// </summary>
        public override void DecreaseLayout()
        {
            WriteCurrentLayout(LayoutManager.GetDecreasingLayoutForInvestigation(CurrentLayout.ID), false);
        }

        public override void IncreaseLayout()
        {
            WriteCurrentLayout(LayoutManager.GetIncreasingLayoutForInvestigation(CurrentLayout.ID), false);
        }

        /// <summary>
        /// string.Equals here is ordinal and case-sensitive, so an ID differing only in case is
        /// rejected.
        /// </summary>
        protected override bool IsAllowedLayoutById(string ID)
        {
            return LayoutManager.InvestigationLayouts.Any(g => g.ID.Equals(ID));
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> DropCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> DragEnterCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> DragLeaveCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> TimelineDropCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> TimelineDragEnterCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> TimelineDragOverCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs> TimelineDragLeaveCommand
        {
            get;
            private set;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<TrimmedClipModel> AddExportClipCommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<TrimmedClipModel> ModifyExportClipCommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<TrimmedClipModel> DeleteExportClipCommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<TrimmedClipModel> AddExportClipToPlaylistCommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<TrimmedClipModel> AddClipToDefaultStorageCommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> TimelineMouseMoveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> TimelineMouseLeaveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> ClipTrimAreaMouseMoveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> ClipTrimAreaMouseLeaveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> TimelineMouseDownCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> ExportClipPreviewMouseDownCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> ExportClipMouseDownCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> ExportClipMouseMoveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseButtonEventArgs> ExportClipMouseUpCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Controls.Primitives.DragStartedEventArgs> ExportClipDragStartCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Controls.Primitives.DragDeltaEventArgs> ExportClipDragDeltaCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Controls.Primitives.DragCompletedEventArgs> ExportClipDragStopCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> TimelineClipsCellMouseMoveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> TimelineClipsCellMouseLeaveCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<object> ExportClipLoadedCommand { get; set; }

        public GalaSoft.MvvmLight.Command.RelayCommand SaveInvestigationCommand { get; private set; }

        /// <summary>Has an Add Bookmark permission?</summary>
        private bool _hasAddBookmarkPermission = false;

        /// <summary>Has an Add Bookmark permission?</summary>
        public bool HasAddBookmarkPermission
        {
            get { return _hasAddBookmarkPermission; }
            set { Set(ref _hasAddBookmarkPermission, value); }
        }

        /// <summary>Has an Add Private Bookmark permission?</summary>
        public bool HasAddPrivateBookmarkPermission
        {
            get { return _hasAddPrivateBookmarkPermission; }
            set { Set(ref _hasAddPrivateBookmarkPermission, value); }
        }

        /// <summary>Has a Delete Bookmark permission?</summary>
        private bool _hasDeleteBookmarkPermission = false;

        /// <summary>Has a Delete Bookmark permission?</summary>
        public bool HasDeleteBookmarkPermission
        {
            get { return _hasDeleteBookmarkPermission; }
            set { Set(ref _hasDeleteBookmarkPermission, value); }
        }

        /// <summary>Has a Lock Bookmark permission?</summary>
        private bool _hasLockBookmarkPermission = false;

        /// <summary>Has a Lock Bookmark permission?</summary>
        public bool HasLockBookmarkPermission
        {
            get { return _hasLockBookmarkPermission; }
            set { Set(ref _hasLockBookmarkPermission, value); }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseEnterClipDropdownCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseLeaveClipDropdownCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseEnterTimelineControlCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseLeaveTimelineControlCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseEnterTimelineThumbCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseLeaveTimelineThumbCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseEnterClipLeftThumbCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseLeaveClipLeftThumbCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseEnterClipRightThumbCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseLeaveClipRightThumbCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseEnterClipCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs> MouseLeaveClipCommand { get; private set; }

        ////  IEditBookmarkView
        public IAsyncCommand<ContextMenu> ShowAddBookmarkPopupCommand { get; set; }
        public IAsyncCommand SaveBookmarkCommand { get; set; }
        public IAsyncCommand DeleteBookmarkCommand { get; set; }
        public RelayCommand CancelBookmarkCommand { get; set; }
        public IAsyncCommand LoadThumbnailCommand { get; set; }

        private BookmarkModel _editBookmark = null;
        /// <summary>
        /// A change notice is raised only when a different bookmark instance is assigned.
        /// </summary>
        public BookmarkModel EditBookmark
        {
            get
            {
                return _editBookmark;
            }
            set
            {
                if (_editBookmark != value)
                {
                    _editBookmark = value;
                    NotifyPropertyChanged("EditBookmark");
                }
            }
        }

        private bool _editBookmarkStaysOpen;

        public bool EditBookmarkStaysOpen
        {
            get { return _editBookmarkStaysOpen; }
            set { Set(ref _editBookmarkStaysOpen, value); }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<ContextMenu> ShowClipDetailsCommand { get; set; }

        /// <summary>
        /// Makes sure the bookmark's source ends up in one cell before the base loads it. If a
        /// video cell already shows the source and it is the cell dropped on, the timeline jumps to
        /// the bookmark time and the base call is skipped. If another cell shows it, that cell is
        /// disconnected first. If no visible cell shows it, an overflow definition that matches is
        /// emptied.
        /// </summary>
        public override void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cellDroppedOn)
        {
            var cells = this.GetViewModelsInRowColumnOrder();
            var index = cells.IndexOf(cellDroppedOn);

            var alreadyLoadedCell = cells.OfType<VideoCellViewModelBase>()
                .Where(vcvm => vcvm.DataSource != null)
                .FirstOrDefault(vcvm => IsDuplicateDataSource(bookmark.DataSourceId, vcvm.DataSource));

            if (alreadyLoadedCell != null)
            {
                if (alreadyLoadedCell == cellDroppedOn)
                {
                    // Recentres the whole synced timeline on the bookmark time and puts it in
                    // play, since ReallyJumpToTime gets a non-null time.
                    ReallyJumpToTime(bookmark.Time);
                    return;
                }
                else
                {
                    var existingCellIndex = cells.IndexOf(alreadyLoadedCell);
                    Log.Debug(String.Format(
                        "Dropping data source \"{0}\" on cell {1}, disconnecting duplicate in cell {2}",
                        bookmark.DataSourceName, index, existingCellIndex));
                    // The task's result is not awaited here, and the base call below follows
                    // straight after starting the disconnect.
                    alreadyLoadedCell.ExecuteDisconnectCommand().RunAsync();
                }
            }
            else
            {
                // Overflow cells have no view model, so a matching definition is cleared directly:
                // its source ID is removed and its content set to Empty, freeing that slot.
                var emptyOverFlowCell = this.TabDefinition.Tab.Cells.FirstOrDefault(
                    sc => IsDuplicateDataSource(sc.DataSourceID, bookmark.SerDataSource));
                if (emptyOverFlowCell != null)
                {
                    emptyOverFlowCell.DataSourceID = null;
                    emptyOverFlowCell.ContentType = CellContentType.Empty;
                    Log.Debug(String.Format(
                        "Clearing duplicate data source \"{0}\" from overflow cell {1}",
                        bookmark.DataSourceName, this.TabDefinition.Tab.Cells.IndexOf(emptyOverFlowCell)));
                }
            }

            base.HandleBookmarkListDrop(bookmark, cellDroppedOn);
        }

        /// <summary>
        /// Gives each dropped source a cell index, starting at the dropped-on cell. A status per
        /// definition (Empty, Occupied or Dropped) keeps two sources from sharing a cell. Example
        /// with four layout cells [Occupied, Empty, Occupied, Empty] and three sources dropped on
        /// cell 1: GetNextDropCellIndex with emptyOnly false skips only Dropped entries, so the
        /// sources go to cells 1, 2 and 3. The collected map from index to source is loaded by the
        /// private overload.
        /// </summary>
        public override void HandleSourceListDrop(IList<IDataSourceStartInfo> list, CellViewModelBase cellDroppedOn)
        {

            // When more than one source lands on a maximized cell, that cell's maximize command is
            // run before the cells are gathered.
            if (cellDroppedOn.IsMaximizedCellActivated && list.Count > 1)
            {
                cellDroppedOn.MaximizeCellCommand.Execute(null);
            }

            // A cell's position in this row-column list is the index used in the status list and
            // in the drop map, so the two orders must match.
            var cells = this.GetViewModelsInRowColumnOrder();
            var newIndex = cells.IndexOf(cellDroppedOn);

            var totalDataSources = list.Count;
            var remainingDataSources = new List<IDataSourceStartInfo>(totalDataSources);
            var droppedDataSources = new Dictionary<int, IDataSourceStartInfo>();

            // Built from the definitions, not the view models, so it also covers overflow indices
            // past the visible layout. The constructor's padding gives it at least nine entries.
            var cellDropStatusList =
                this.TabDefinition.Tab.Cells.Select(
                    c => c.ContentType == CellContentType.Empty ? CellDropStatus.Empty : CellDropStatus.Occupied)
                    .ToList();

            var nextDropCellIndex = newIndex;
            var needToRefresh = false;

            // Handle drop of multiple sources
            for (var sourceCnt = 0; sourceCnt < totalDataSources; sourceCnt++)
            {
                var droppedDataSource = list[sourceCnt];

                if (droppedDataSource != null)
                {
                    // Add only if target cell is allowed to be loaded
                    var dsID = droppedDataSource.ID;
                    var removeDataSource = false;

                    // if the same data source is already loaded in this investigation, we either jump to that cell, if
                    // the destination cell is that cell; alternatively, if the duplicate is found in another cell, we
                    // clean that cell, and move the cell that was there to this cell.  this works like swapping the
                    // position of the two data sources.
                    var alreadyLoadedCell = cells.OfType<VideoCellViewModelBase>()
                        .Where(vcvm => vcvm.DataSource != null)
                        .FirstOrDefault(vcvm => IsDuplicateDataSource(dsID, vcvm.DataSource));

                    if (alreadyLoadedCell != null)
                    {
                        // An index at or past the visible cell count is an overflow cell. The
                        // duplicate's source ID is written into that definition, and the visible
                        // duplicate is disconnected and marked Empty so a later source in this
                        // drop can take its place. Nothing is added to the load map, because the
                        // definition already holds the source.
                        if (nextDropCellIndex >= cells.Count)
                        {
                            // overflow cells don't have cell view models, so cleaning them is a little different
                            var emptyOverFlowCell = this.TabDefinition.Tab.Cells[nextDropCellIndex];
                            if (emptyOverFlowCell != null)
                            {
                                emptyOverFlowCell.ContentType = CellContentType.Video;
                                emptyOverFlowCell.DataSourceID = alreadyLoadedCell.DataSource.ID;
                                cellDropStatusList[nextDropCellIndex] = CellDropStatus.Dropped;
                                removeDataSource = true;

                                // clear the cell we're replacing
                                var existingCellIndex = cells.IndexOf(alreadyLoadedCell);
                                alreadyLoadedCell.ExecuteDisconnectCommand().RunAsync();
                                cellDropStatusList[existingCellIndex] = CellDropStatus.Empty;

                                Log.Debug(String.Format(
                                    "Swapping duplicate data source \"{0}\" from cell {1} to cell {2}.",
                                    droppedDataSource.ID, existingCellIndex, nextDropCellIndex));
                            }
                        }
                        else
                        {
                            // Inside the layout, a duplicate in another cell is disconnected and
                            // its status set to Empty, and the source is queued for the target. A
                            // duplicate that already sits in the target is only marked Dropped,
                            // and nothing is reloaded.
                            var destinationCellViewModel = cells[nextDropCellIndex];

                            if (!ReferenceEquals(alreadyLoadedCell, destinationCellViewModel))
                            {
                                var existingCellIndex = cells.IndexOf(alreadyLoadedCell);
                                cellDropStatusList[nextDropCellIndex] = CellDropStatus.Dropped;
                                droppedDataSources[nextDropCellIndex] = droppedDataSource;
                                Log.Debug(String.Format(
                                    "Dropping data source \"{0}\" on cell {1}, disconnecting duplicate in cell {2}",
                                    droppedDataSource.ID, nextDropCellIndex, existingCellIndex));
                                alreadyLoadedCell.ExecuteDisconnectCommand().RunAsync();
                                cellDropStatusList[existingCellIndex] = CellDropStatus.Empty;
                                needToRefresh = true;
                            }
                            else
                            {
                                cellDropStatusList[nextDropCellIndex] = CellDropStatus.Dropped;
                                Log.Debug(String.Format(
                                    "No need to drop data source \"{0}\" on cell {1}, is already there.",
                                    droppedDataSource.ID, nextDropCellIndex));
                                removeDataSource = true;
                            }
                        }

                        if (removeDataSource)
                        {
                            remainingDataSources.Add(droppedDataSource);
                        }

                    }
                    else
                    {
                        droppedDataSources[nextDropCellIndex] = droppedDataSource;
                        cellDropStatusList[nextDropCellIndex] = CellDropStatus.Dropped;
                        Log.Debug(String.Format("Dropping data source \"{0}\" on cell {1}",
                                                 droppedDataSource.ID, nextDropCellIndex));
                    }

                    // Each ring in GetNextDropCellIndex wraps, so a scan from a layout index
                    // covers all nine indices and returns -1 only when every one is Dropped. A
                    // scan starting in the overflow range covers only overflow indices. Occupied
                    // cells count as free here, so sources beyond the empty cells replace what
                    // those cells show.
                    nextDropCellIndex = this.GetNextDropCellIndex(nextDropCellIndex, false, cellDropStatusList);
                    if (nextDropCellIndex == -1)
                    {
                        Log.Debug(String.Format("Stopping after drop {0} of {1}: no more empty cells.", sourceCnt,
                                                totalDataSources));
                        break;
                    }
                }
            }

            if (needToRefresh)
            {
                Dispatcher.Dispatch(() =>
                {
                }, DispatcherPriority.Background);
            }

            // Only sources that need a new load are in the map. Duplicates handled in place above
            // never reach the loader.
            if (droppedDataSources.Count > 0)
            {
                HandleSourceListDrop(droppedDataSources, newIndex);
            }
        }

        bool IsDuplicateDataSource(string dsId1, ISerDataSource ds2)
        {
            return false;
        }

        /// <summary>
        /// Cell-selected messages are ignored while the sources load. The finally block turns them
        /// back on even if loading throws, then selects the dropped-on cell through the navigation
        /// manager. A negative index skips that selection.
        /// </summary>
        void HandleSourceListDrop(Dictionary<int, IDataSourceStartInfo> droppedDataSources, int cellDroppedOnIndex)
        {
            try
            {
                this.IgnoreCellSelectedMessages = true;
                PopAndLoadDataSources(droppedDataSources);
            }
            finally
            {
                this.IgnoreCellSelectedMessages = false;
                if (cellDroppedOnIndex >= 0)
                {
                    this._navigationManager.SelectCell((uint)cellDroppedOnIndex, this, false);
                }
            }
        }

        /// <summary>
        /// Visits drop indices in ascending order. An index inside the current layout loads through
        /// that cell's view model. An index past the layout has no view model, so its definition is
        /// set to video content with the source ID and NVR normal storage.
        /// </summary>
        Dictionary<int, IDataSourceStartInfo> PopAndLoadDataSources(Dictionary<int, IDataSourceStartInfo> droppedDataSources)
        {
            var remainingDataSources = new Dictionary<int, IDataSourceStartInfo>();
            var cells = this.GetViewModelsInRowColumnOrder();
            // Keys are ordered before queuing. Map keys {5, 1, 3} with a four-cell layout are
            // handled as 1 and 3, loaded in their view models, then 5, written into its
            // definition.
            var queue = new Queue<int>(droppedDataSources.Keys.OrderBy(key=>key));
            var layoutCellCount = this.TabDefinition.Layout.Cells.Count;
            var cellIndex = 1;
            while (queue.Count > 0)
            {
                var newIndex = queue.Dequeue();
                var droppedDataSource = droppedDataSources[newIndex];
                if (newIndex < layoutCellCount)
                {
                    if (cells[newIndex] != null)
                    {
                        Log.Debug(String.Format("Loading data source {0} in cell index {1}.",
                                droppedDataSource.ID, newIndex));
                        cells[newIndex].LoadDataSourceAtTime(droppedDataSource.ID)
                            .RunAsync();
                        cellIndex++;
                    }
                }
                else
                {
                    var emptyOverFlowCell = this.TabDefinition.Tab.Cells[newIndex];
                    if (emptyOverFlowCell != null)
                    {
                        Log.Debug(String.Format("Loading data source {0} in overflow cell index {1}.",
                                  droppedDataSource.ID, newIndex));
                        emptyOverFlowCell.ContentType = CellContentType.Video;
                        emptyOverFlowCell.DataSourceID = droppedDataSource.ID;
                        emptyOverFlowCell.DataStorageSource = StorageSource.NvrNormalOnly;
                    }
                }
            }

            return remainingDataSources;
        }

        /// <summary>
        /// Handles each drop per source
        /// </summary>
        /// <param name="startIndex">If specified in the code, this is the cell to start looking for an index at.</param>
        /// <param name="emptyOnly">If true, only empty cells are considered, otherwise any cell not loaded can be
        /// considered</param>
        /// <returns></returns>
        protected override int GetNextDropCellIndex(int startIndex = 0, bool emptyOnly = true, IList<CellDropStatus> cellDropStatusList = null)
        {

            // A start of nine or more restarts the search at cell 0.
            if (startIndex >= MAX_INVESTIGATION_CELL_COUNT)
            {
                startIndex = 0;
            }
            // The search uses two wrapping rings: the visible layout indices from 0 to
            // layoutCellCount - 1, then the overflow indices up to 8. A start inside the layout
            // scans the whole layout ring once and then the whole overflow ring from its first
            // index. A start in the overflow range skips the layout ring and scans only the
            // overflow ring, beginning at the start.
            int newIndex = startIndex;
            int layoutCellCount = TabDefinition.Layout.Cells.Count;
            int investigationOverflowCellCount = MAX_INVESTIGATION_CELL_COUNT - layoutCellCount;

            // Keep it within the active layout cells
            if (newIndex < layoutCellCount)
            {
                // Example with four layout cells, start 2 and statuses [Occupied, Empty, Dropped,
                // Occupied]. With emptyOnly false, index 2 is Dropped and index 3 is Occupied and
                // is returned. With emptyOnly true the scan visits 2, 3, 0 and 1 and returns 1.
                do
                {
                    // With a status list, Empty always qualifies, Occupied qualifies when
                    // emptyOnly is false, and Dropped never does. Without a list, the live cell
                    // view model is checked instead: any cell when emptyOnly is false, otherwise
                    // only an EmptyCellViewModel.
                    if (cellDropStatusList != null)
                    {
                        if ((cellDropStatusList[newIndex] == CellDropStatus.Empty) ||
                             (!emptyOnly && (cellDropStatusList[newIndex] != CellDropStatus.Dropped)))
                        {
                            return newIndex;
                        }
                    }
                    else
                    {
                        // Check for section based
                        if (!emptyOnly || (GetCellByIndex(newIndex) is EmptyCellViewModel))
                        {
                            return newIndex;
                        }
                    }

                    // Loop back around within the layout cells
                    newIndex = (newIndex + 1) % layoutCellCount;
                } while (newIndex != startIndex);

                // exhausted active layout cells, now, look into the overflow cells
                startIndex = layoutCellCount;
                newIndex = startIndex;
            }

            // Look through the overflow cells
            if (newIndex < MAX_INVESTIGATION_CELL_COUNT)
            {
                do
                {
                    // Overflow cells have no view model, so without a status list the definition's
                    // content type decides emptiness.
                    if (cellDropStatusList != null)
                    {
                        if (cellDropStatusList[newIndex] == CellDropStatus.Empty ||
                             (!emptyOnly && (cellDropStatusList[newIndex] != CellDropStatus.Dropped)))
                        {
                            return newIndex;
                        }
                    }
                    else
                    {
                        if ((!emptyOnly || (TabDefinition.Tab.Cells[newIndex].ContentType == CellContentType.Empty)))
                        {
                            return newIndex;
                        }
                    }

                    // Loop around within the remaining cells
                    newIndex = ((newIndex - layoutCellCount + 1) % investigationOverflowCellCount) + layoutCellCount;
                } while (newIndex != startIndex);
            }

            return -1;  // Could not find a drop target
        }

        /// <summary>
        /// Used for overflow cells.  Only workable at this point if in an Investigation.
        /// </summary>
        /// <param name="extraDataSources"></param>
        protected internal override void ExtraDataSourcesDropped(List<IDataSourceStartInfo> extraDataSources)
        {
            int currentCellIndex = TabDefinition.Layout.Cells.Count;
            int investigationOverflowCellCount = MAX_INVESTIGATION_CELL_COUNT - currentCellIndex;

            Log.Debug(String.Format("Dropping {0} extra data sources in {1} overflow cells", extraDataSources.Count,
                                    investigationOverflowCellCount));
            foreach (var dataSource in extraDataSources)
            {

                if (currentCellIndex >= MAX_INVESTIGATION_CELL_COUNT)
                {
                    break;
                }
                var sc = TabDefinition.Tab.Cells[currentCellIndex];
                if (sc != null)
                {
                    sc.ContentType = CellContentType.Video;
                    sc.DataSourceID = dataSource.ID;
                }
                currentCellIndex++;
            }
        }

        /// <summary>
        /// Accepts launch content with no plugins as a copy, and a dragged cell view model as a
        /// move. For either one it records the starting drop row. If neither kind matched, the
        /// event is still unhandled below, and the target state is cleared.
        /// </summary>
        private void ExecuteTimelineDragEnterCommand(DragEventArgs e)
        {
            if (e.IsValidLaunchContent())
            {
                var payload = e.Data.GetDropPayload();
                if (!payload.Plugins.Any())
                {
                    this.IsTimelineDropTarget = true;
                    this.TimelineDropIndex = this.CalculateDropIndex(e);

                    e.Effects = DragDropEffects.Copy;
                    e.Handled = true; //stop event propagation to minimize effects and cells
                }
            }
            else if (e.Data.GetDataPresent(typeof(CellViewModelBase)))
            {
                this.IsTimelineDropTarget = true;
                this.TimelineDropIndex = this.CalculateDropIndex(e);

                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }

            if (!e.Handled)
            {
                this.IsTimelineDropTarget = false;
                this.TimelineDropIndex = -1;
            }
        }

        /// <summary>
        /// Tracks the row only after drag enter has accepted the payload.
        /// </summary>
        private void ExecuteTimelineDragOverCommand(DragEventArgs e)
        {

            if (this.IsTimelineDropTarget)
            {
                this.TimelineDropIndex = this.CalculateDropIndex(e);
            }
        }

        /// <summary>
        /// Goes through the rows sorted by CellIndexComparer and returns the definition index of
        /// the first row whose upper part holds the pointer. Within 10 pixels of a row's centre,
        /// the current index is kept if it is that row or the next. Example with 40-pixel rows: 5
        /// pixels in returns that row, 22 pixels in keeps a current index equal to it, and 35
        /// pixels in moves on to the next row, whose translated Y is negative, so its index is
        /// returned.
        /// </summary>
        private int CalculateDropIndex(DragEventArgs e)
        {
            // Used when the source is not the timeline control or the pointer is outside its
            // bounds: the previous index is returned unchanged.
            var dropIndex = this.TimelineDropIndex;

            var hoverBufferSize = 10.0;

            if (e.Source is TimelineControl timeline)
            {
                var timelineHoverPosition = e.GetPosition(timeline);

                //bounds checking
                if (timelineHoverPosition.X >= 0 &&
                    timelineHoverPosition.X <= timeline.ActualWidth &&
                    timelineHoverPosition.Y >= 0 &&
                    timelineHoverPosition.Y <= timeline.ActualHeight)
                {
                    var orderedCells = CellViewModels.ToList();
                    orderedCells.Sort(_cellIndexComparer);

                    foreach (var cell in orderedCells)
                    {
                        // Rows with no generated container, such as virtualized ones, are skipped.
                        if (timeline.ItemContainerGenerator.ContainerFromItem(cell) is DataGridRow cellView)
                        {
                            var cellIndex = (int)cell.CellDefinition.Index;

                            // Map the point back to the cell...if inside the cell, then not dropping...
                            // If not, then whatever the cell's index is fine
                            var posInCell = timeline.TranslatePoint(timelineHoverPosition, cellView);

                            var centerRowPosition = cellView.ActualHeight / 2.0;
                            if (posInCell.Y < centerRowPosition - hoverBufferSize)
                            {
                                return cellIndex;
                            }
                            else if (posInCell.Y < centerRowPosition + hoverBufferSize &&
                                ((this.TimelineDropIndex == cellIndex) || (this.TimelineDropIndex == cellIndex + 1)))
                            {
                                return this.TimelineDropIndex;
                            }

                        }
                    }
                    return this.CellViewModels.Count() - 1; //too low for a cell--return the last cell.
                }
            }
            return dropIndex;
        }

        /// <summary>
        /// WPF raises DragLeave when the pointer crosses into a child element, so the target state
        /// is cleared only when the pointer is truly outside the source element. The event is
        /// marked handled either way.
        /// </summary>
        private void ExecuteTimelineDragLeaveCommand(DragEventArgs e)
        {
            if (this.IsTimelineDropTarget)
            {
                if (!DragHelper.IsMouseInBounds(e.Source as FrameworkElement))
                {
                    this.IsTimelineDropTarget = false;
                    this.TimelineDropIndex = -1;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles a drop only after drag enter accepted it. Launch content is spread over cells
        /// from the highlighted row, and a dragged cell is swapped with the cell at that row. Each
        /// finished path resets the row, the target flag and the cursor override.
        /// </summary>
        private void ExecuteTimelineDropCommand(DragEventArgs e)
        {
            if (this.IsTimelineDropTarget)
            {
                var payload = e.Data.GetDropPayload();
                if (e.IsValidLaunchContent() && !payload.Plugins.Any())
                {
                    var dataSources = payload.DataSources;
                    if (dataSources != null && dataSources.Count > 0)
                    {
                        var cells = this.GetViewModelsInRowColumnOrder();

                        var maximizedCell = cells.FirstOrDefault(c => c.IsMaximizedCellActivated);

                        if (maximizedCell != null)
                        {
                            maximizedCell.MaximizeCellCommand.Execute(null);
                        }

                        // The highlighted row must be a visible cell. Otherwise the drag ends
                        // without loading anything, and the highlight and cursor are reset.
                        if (this.TimelineDropIndex < 0 || this.TimelineDropIndex >= cells.Count)
                        {
                            this.IsTimelineDropTarget = false;
                            this.TimelineDropIndex = -1;
                            CursorHelper.OverrideCursor(null);
                            return;
                        }

                        var cellDroppedOn = cells[this.TimelineDropIndex];

                        if (cellDroppedOn != null)
                        {
                            cellDroppedOn.IsDropTarget = false;

                        }

                        // Goes through the same spreading logic as a drop onto a cell, starting at
                        // the chosen row.
                        this.HandleSourceListDrop(dataSources, cellDroppedOn);

                        this.IsTimelineDropTarget = false;
                        this.TimelineDropIndex = -1;
                        e.Handled = true;

                        CursorHelper.OverrideCursor(null);
                    }
                    else
                    {
                        Log.Debug("empty LaunchContent list");
                    }
                }
                else if (e.Data.GetDataPresent(typeof(CellViewModelBase)))
                {
                    // The swap target is the cell whose definition index equals the highlighted
                    // row, and dropping onto the cell's own row changes nothing. Cells from
                    // different parent tabs use InterTabCellSwap, and cells in this tab use
                    // IntraTabCellSwap.
                    var swapSource = e.Data.GetData(typeof(CellViewModelBase)) as CellViewModelBase;

                    if (swapSource != null && swapSource.CellInfo != null)
                    {
                        if (swapSource.IsMaximizedCellActivated)
                        {
                            swapSource.MaximizeCellCommand.Execute(null);
                        }

                        var currentIndex = (int)swapSource.CellDefinition.Index;
                        if (this.TimelineDropIndex != -1 && (this.TimelineDropIndex != currentIndex))
                        {
                            var swapTarget = CellViewModels.FirstOrDefault(c => (int)c.CellDefinition.Index == this.TimelineDropIndex);

                            if (swapTarget != null)
                            {
                                CellSwap swapCommand;
                                if (swapSource.ParentTabViewModel != swapTarget.ParentTabViewModel)
                                {
                                    swapCommand = new InterTabCellSwap(swapSource, swapTarget);
                                }
                                else
                                {
                                    swapCommand = new IntraTabCellSwap(swapSource, swapTarget);
                                }
                                swapCommand.Execute();
                                swapTarget.IsDropTarget = false;
                            }
                            else
                            {
                                Log.Warn($"Could not find cell to swap at index {this.TimelineDropIndex}");
                            }
                        }

                        // Runs whether or not a swap happened, so the dragged cell and the
                        // timeline never stay highlighted.
                        swapSource.IsDropTarget = false;
                        this.IsTimelineDropTarget = false;
                        this.TimelineDropIndex = -1;
                        e.Handled = true;

                        CursorHelper.OverrideCursor(null);
                    }
                }
                else
                {
                    Log.Debug("Unsupported drop object");
                }
            }
        }

        #region IDragSource Members

        /// <summary>
        /// A drag starts only from the timeline control with a selected row, and only when no
        /// scrubbing, clip adding or clip modifying is under way and the trim mode is Normal.
        /// </summary>
        public bool CanStartDrag(FrameworkElement source)
        {
            bool retVal = source is TimelineControl timeline
                && timeline.SelectedItem != null
                && !this.IsTimelineScrubbing
                && !this.UserIsAddingExportClip
                && !this.UserIsModifyingExportClip
                && this.CurrentClipTrimMode == ClipTrimMode.Normal;
            if (retVal)
            {
                // retVal holds only when source is the timeline, which the compiler cannot see through the flag.
                timeline = (TimelineControl)source;
                Point timelineMousePosition = Mouse.GetPosition(timeline);
                // avoid dragging things just a little within the cell view right now.
                var minAcceptableXCoordinate = 16; // as of this writing, there is a 12px wide control column
                // The pointer's X must lie from 16 up to 16 plus the horizontal offset of the
                // non-frozen columns. With an offset of 200, a drag starts only for X from 16 to
                // 216.
                if (timelineMousePosition.X < minAcceptableXCoordinate ||
                    timelineMousePosition.X > timeline.NonFrozenColumnsViewportHorizontalOffset + minAcceptableXCoordinate)
                {
                    retVal = false;
                }
                Log.Debug(String.Format("mousePosition={0}, first col offset={1}, second col width={2}",
                    timelineMousePosition, minAcceptableXCoordinate, timeline.NonFrozenColumnsViewportHorizontalOffset));
            }

            return retVal;
        }

        /// <summary>
        /// Returns the Data that represents the object being dragged.
        /// </summary>
        public object GetDragObject(FrameworkElement source)
        {
            if (source is DataGrid cellList)
            {
                // Get the ViewModel object from the template data context
                return cellList.SelectedItem as CellViewModelBase;
            }
            return null;
        }

        public Type GetDragObjectType()
        {
            return typeof(CellViewModelBase);
        }

        /// <summary>
        /// Setting the index to -1 also clears IsDropTarget on the cells through the property
        /// handler, whatever the drop result was.
        /// </summary>
        public void DragCompleted(DragDropEffects result, IDataObject dragObject, Rect newDropWindowCoords)
        {
            this.IsTimelineDropTarget = false;
            this.TimelineDropIndex = -1;
        }

        #endregion

        #region IDropTarget Members

        /// <summary>
        /// Rejects any payload that carries a plugin other than an application, and rejects dragged
        /// plugin cells. Everything else is accepted here.
        /// </summary>
        public override bool CanDrop(IDataObject dragObject)
        {
            //No plugins other than applications allowed
            var dropPayload = dragObject.GetDropPayload();
            var pluginsDropped = dropPayload.Plugins.Any(p => p.Type != PluginType.Application);
            if (pluginsDropped)
            {
                return false;
            }

            if (dragObject.GetDataPresent(typeof(CellViewModelBase)))
            {
                var cell = dragObject.GetData(typeof(CellViewModelBase)) as CellViewModelBase;
                if (cell != null)
                {
                    // Do not allow plugin cell drop 
                    if (cell is PluginCellViewModel)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles a dragged video cell that is not one of this tab's cells and has a source. The
        /// source is removed from this tab: a visible cell showing the same ID is disconnected, or
        /// else an overflow definition holding it is emptied. IDs are compared by exact string
        /// equality.
        /// </summary>
        public override bool Drop(IDataObject dragObject)
        {
            if (dragObject.GetDataPresent(typeof(CellViewModelBase)))
            {
                var cell = dragObject.GetData(typeof(CellViewModelBase)) as VideoCellViewModelBase;
                if (cell is VideoCellViewModelBase && !CellViewModels.Contains(cell) && cell.DataSource != null)
                {
                    //drag a video feed to the overflow zone -- alert: dragged in from the parent tab
                    //loaded streams in investigation cells do not exist in this collection of cells

                    var dsID = cell.DataSource.ID;
                    var alreadyLoadedCell = CellViewModels.OfType<VideoCellViewModelBase>()
                        .Where(vcvm => vcvm.DataSource != null)
                        .FirstOrDefault(vcvm => String.Equals(dsID, vcvm.DataSource.ID));

                    if (alreadyLoadedCell != null)
                    {
                        alreadyLoadedCell.ExecuteDisconnectCommand().RunAsync();
                    }
                    else
                    {
                        var emptyOverFlowCell = this.TabDefinition.Tab.Cells.FirstOrDefault(
                        sc => String.Equals(sc.DataSourceID, dsID));
                        if (emptyOverFlowCell != null)
                        {
                            emptyOverFlowCell.DataSourceID = null;
                            emptyOverFlowCell.ContentType = CellContentType.Empty;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Counts every definition, overflow included, and uses the visible layout count only in
        /// the log. With nine definitions, four visible and six empty, it returns 6.
        /// </summary>
        protected int GetEmptyCellCount()
        {
            int layoutCellCount = TabDefinition.Layout.Cells.Count;
            int emptyCellCount = TabDefinition.Tab.Cells.Where(cell => cell.ContentType == CellContentType.Empty).Count();
            Log.Debug(String.Format("{0} of {1} are empty ({2} cells visible)", emptyCellCount,
                                    TabDefinition.Tab.Cells.Count(),
                                    layoutCellCount));
            return emptyCellCount;
        }

        /// <summary>
        /// The source count shown on the timeline changes with each added cell, so its notice is
        /// raised after the base adds it.
        /// </summary>
        protected override void AddCellViewModel(CellViewModelBase cellViewModel, int index = -1)
        {
            base.AddCellViewModel(cellViewModel, index);
            this.NotifyPropertyChanged("TimelineSourceSummary");
        }

        /// <summary>
        /// The cell is fetched before the base call removes it. A maximized cell stays in the sync
        /// group, and any other playback-capable cell leaves it with the given backup flag.
        /// </summary>
        protected override void RemoveCellViewModelAt(int index, bool backupSyncPlaybackState = true)
        {
            var cell = this.GetCellByIndex(index) as ICanDoPlayback;
            base.RemoveCellViewModelAt(index, backupSyncPlaybackState);
            if (cell != null && !((CellViewModelBase)cell).IsMaximizedCellActivated)
            {
                this.CurrentSyncPlaybackManager.LeaveSyncPlaybackGroup(cell, true, backupSyncPlaybackState);
            }
            this.NotifyPropertyChanged("TimelineSourceSummary");
        }

        /// <summary>
        /// Each playback-capable cell leaves the sync group without a state backup before the base
        /// clears the list. A failure for one cell is logged, and the other cells still leave.
        /// </summary>
        protected override void ClearCellViewModels()
        {
            foreach (var cell in this.CellViewModels)
            {
                if (cell is ICanDoPlayback p)
                {
                    try
                    {
                        this.CurrentSyncPlaybackManager.LeaveSyncPlaybackGroup(p, false, false);
                    }
                    catch (Exception ex)
                    {
                        Log.DebugException(ex);
                    }
                }
            }

            base.ClearCellViewModels();
        }

        /// <summary>
        /// A change of the drop row highlights the matching cell and clears the others. A
        /// DisplayName change updates the save status or copies the name.
        /// </summary>
        void InvestigationTabViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals("TimelineDropIndex", e.PropertyName))
            {
                foreach (var cell in this.CellViewModels)
                {
                    if (cell != null)
                    {
                        cell.IsDropTarget = (this.TimelineDropIndex == (int)cell.CellDefinition.Index);
                    }
                }
            }
            else if (string.Equals("DisplayName", e.PropertyName))
            {
                // A tab with no saved name gets no save status, and a dirty tab shows as dirty.
                // Otherwise the investigation name follows the new display name.
                if (TabDefinition == null || string.IsNullOrEmpty(TabDefinition.Name))
                {
                    SaveStatus = InvestigationSaveStatus.None;

                }
                else if (IsDirty)
                {
                    SaveStatus = InvestigationSaveStatus.IsDirty;
                }
                else
                {
                    this.InvestigationName = DisplayName;
                }
            }
        }

        /// <summary>
        /// Ignores a missing cell or one that does not belong to this tab. A given timestamp first
        /// recentres every synced cell on that time, and the request then goes to the base loader.
        /// </summary>
        public override async Task LoadVideo(LoadVideoParameter parameter)
        {
            var dataCell = parameter.Cell;

            if (dataCell == null)
            {
                return;
            }

            if (CellViewModels.IndexOf(dataCell) == -1)
            {
                //Data cell not found in this tab.
                return;
            }

            // when this was called with a timestamp, the request is to jump to that timestamp, and update all the
            // frames in the investigation to be aligned to the new time center.
            if (parameter.Timestamp != null)
            {
                this.ReallyJumpToTime(parameter.Timestamp);
            }

            // In unified investigation, default edge to edge and disconnect
            // directly gets data from the edge instead of connecting to RTSP instance in NVR playback
            if (parameter.DataStorageSource == StorageSource.NvrNormalOnly && parameter.DataSource != null &&
                parameter.DataSource.SupportsEdgeStorage)
            {
                parameter.DataStorageSource = StorageSource.EdgeNormalOnly;
            }

            await base.LoadVideo(parameter);
        }

        /// <summary>
        /// Backs up the sync state, then centres a one-hour window on the time: 10:00 gives a range
        /// from 09:30 to 10:30 with a scope of 60 minutes. The play parameters are refreshed from a
        /// new PlayParameter. Play mode is forced only for a given time, and a null time uses the
        /// current UTC time without touching the mode. The state is restored last.
        /// </summary>
        private void ReallyJumpToTime(DateTime? timestamp)
        {
            if (this.CurrentSyncPlaybackManager != null)
            {
                PlayParameter playParameter = new PlayParameter();
                var newTimestamp = timestamp != null ? (DateTime)timestamp : DateTime.UtcNow;

                this.CurrentSyncPlaybackManager.BackupSyncPlaybackState(false);

                this.CurrentSyncPlaybackManager.SyncPlaybackState.Timestamp = newTimestamp;
                this.CurrentSyncPlaybackManager.SyncPlaybackState.PlaybackScopeInMinutes =
                    DEFAULT_TIMELINE_DURATION.TotalMinutes;
                this.CurrentSyncPlaybackManager.SyncPlaybackState.StartRange =
                    newTimestamp.Add(-DEFAULT_TIMELINE_DURATION_HALF);
                this.CurrentSyncPlaybackManager.SyncPlaybackState.EndRange =
                    newTimestamp.Add(DEFAULT_TIMELINE_DURATION_HALF);

                // moving to a new timestamp from user input basically always means "play", which is what the cameras do.
                // when we just sync up timing, it'd be nice to leave the state alone, but it's not clear how to do that.
                Dranetia.Phoenix.DataTypes.Extensions.PlayParameterExtensions.Update(this.CurrentSyncPlaybackManager.SyncPlaybackState.PlayParameter, playParameter);

                // if this is an user-requested change in time, than we should switch the frames to "playback mode".
                if (timestamp != null)
                {
                    this.CurrentSyncPlaybackManager.SyncPlaybackState.VcrMode = VcrMode.Play;
                }

                this.CurrentSyncPlaybackManager.RestoreSyncPlaybackStateAsync().RunAsync();
            }
        }

        /// <summary>
        /// Overrides the base command with an immediate return, so this toggle has no effect in an
        /// investigation.
        /// </summary>
        public override void ExecuteToggleSyncAllPlaybackGroupCommand()
        {
            return;
        }

        /// <summary>
        /// The manager is fetched from the factory under the tab's ID text and the investigation
        /// type.
        /// </summary>
        protected override ISyncPlaybackManager CreateSyncPlaybackManagerInstance()
        {
            var tabIdInstanceKey = this.TabViewModelId.ToString();
            return PlaybackManagerFactory.Get(tabIdInstanceKey, PlaybackManagerType.INVESTIGATION);
        }

        /// <summary>
        /// Default one-hour timeline window, and its half used to centre a window on a given time.
        /// </summary>
        static TimeSpan DEFAULT_TIMELINE_DURATION = new TimeSpan(1, 0, 0);
        static TimeSpan DEFAULT_TIMELINE_DURATION_HALF = new TimeSpan(0, 30, 0);

        /// <summary>
        /// A state that is passed in is used as given. Without one, a default is built: at 12:00:00
        /// UTC the range is 11:00:00 to 11:59:50 with the time at 11:30:00. Stored start, end and
        /// current times in the definition replace those values. Without a stored current time, the
        /// midpoint is used when there are no clips, 11:29:55 in this example. With clips, the
        /// window becomes an hour around the first clip's start.
        /// </summary>
        protected override void InitSyncPlaybackState(ISerPlaybackState playbackState = null)
        {
            base.InitSyncPlaybackState(playbackState);
            ISerPlaybackState state = playbackState;
            if (state == null)
            {
                state = this.CurrentSyncPlaybackManager.GetPlaybackState();
                state.VcrMode = VcrMode.Play;
                state.Speed = 0;
                state.StartRange = DateTime.UtcNow - DEFAULT_TIMELINE_DURATION;
                state.EndRange = DateTime.UtcNow - new TimeSpan(0, 0, 10); // a little wiggle room for end of range
                state.Timestamp = state.StartRange + DEFAULT_TIMELINE_DURATION_HALF;

                if (TabDefinition != null)
                {
                    if (TabDefinition.InvestigationStartTime != null)
                    {
                        state.StartRange = TabDefinition.InvestigationStartTime.Value;
                    }
                    if (TabDefinition.InvestigationEndTime != null)
                    {
                        state.EndRange = TabDefinition.InvestigationEndTime.Value;
                    }
                    if (TabDefinition.InvestigationCurrentTime != null)
                    {
                        state.Timestamp = TabDefinition.InvestigationCurrentTime.Value;
                    }
                    else
                    {
                        if (this.AllTimelineClips.Count == 0)
                        {
                            var range = state.EndRange - state.StartRange;
                            state.Timestamp = state.StartRange.AddTicks(range.Ticks / (long)2);
                        }
                        else
                        {
                            // The first clip overrides any stored start and end: a clip starting
                            // at 14:00 gives a range from 13:30 to 14:30.
                            state.Timestamp = AllTimelineClips.First().Start;

                            state.StartRange = state.Timestamp - DEFAULT_TIMELINE_DURATION_HALF;
                            state.EndRange = state.Timestamp + DEFAULT_TIMELINE_DURATION_HALF;
                        }
                    }
                }

                // Scope follows the final range, so the default above gives about 59.83 minutes.
                state.PlaybackScopeInMinutes = (state.EndRange - state.StartRange).TotalMinutes;
            }

            // The state is assigned and restored before auto sync is turned on.
            this.CurrentSyncPlaybackManager.SyncPlaybackState = state;
            this.CurrentSyncPlaybackManager.RestoreSyncPlaybackStateAsync().RunAsync();
            this.CurrentSyncPlaybackManager.IsAutoSyncModeEnabled = true;
        }

        /// <summary>
        /// Gives every video cell whose source view model is a DataSourceViewModel the new sync
        /// range as its clip range, with the second argument set to true.
        /// </summary>
        private void CurrentSyncPlaybackManager_DateTimeRangeChangedEvent(Common.Extensions.DateTimeRange range)
        {
            foreach (var cell in this.CellViewModels)
            {
                if (cell is VideoCellViewModelBase vm && vm.DataSourceViewModel is DataSourceViewModel dataSource)
                {
                    dataSource.SetClipRange(range, true);
                }
            }
        }

        /// <summary>
        /// Re-checks the export notification whenever the sync group changes membership.
        /// </summary>
        protected override void CurrentSyncPlaybackManager_SyncPlaybackGroupChanged(IReadOnlyList<ICanDoPlayback> syncPlaybackGroup)
        {
            base.CurrentSyncPlaybackManager_SyncPlaybackGroupChanged(syncPlaybackGroup);
            CheckInvestigationNotificationsInSyncGroup();  //presenting notification if needed
            return;
        }

        /// <summary>
        /// Mixed systems show the notice. Otherwise the notice is hidden when sync is off, when the
        /// manager is missing, or when there is no cross-site restriction. The only remaining case,
        /// sync on with a cross-site restriction, shows the same message.
        /// </summary>
        private void CheckInvestigationNotificationsInSyncGroup()
        {
            var videoCells = CurrentSyncPlaybackManager.SyncPlaybackGroup.OfType<VideoCellViewModelBase>().ToList();
            var isMixedMsaWarning = HasMixedMsaSystems(videoCells);
            var isCrossSitePre37Warning = CannotExportDueToPre37CrossSiteExportRestrictions(videoCells);

            if (isMixedMsaWarning)
            {
                DisplayNotification(PhoenixStrings.NoExportAllowedFromMultipleSitesNotificationMessage);
            }
            else if (!(CurrentSyncPlaybackManager?.IsSyncModeEnabled ?? false) || !isCrossSitePre37Warning)
            {
                HideNotification();
            }
            else
            {
                DisplayNotification(PhoenixStrings.NoExportAllowedFromMultipleSitesNotificationMessage);
            }
        }

        /// <summary>
        /// True only when the cells span more than one distinct non-blank SystemId and some cell's
        /// source has an API version below SERENITY_VERSION_55. Cells all on one system return
        /// false whatever their versions.
        /// </summary>
        private bool CannotExportDueToPre37CrossSiteExportRestrictions(List<VideoCellViewModelBase> videoCells)
        {
            int numSystems = videoCells.Select(v => v.DataSource?.SystemId).Where(id => !string.IsNullOrWhiteSpace(id)).Distinct().Count();

            if (numSystems > 1)
            {
                bool noCrossSiteExport = !videoCells.Where(v => v.DataSource != null)
                    .All(v => ((Serenity.Interfaces.ISerResourceBase)v.DataSource).ApiVersion >= SerConstants.SERENITY_VERSION_55);

                if (noCrossSiteExport)
                {
                    return true;  //pre V37 systems cannot cross-site export
                }
            }
            return false;
        }

        /// <summary>
        /// True when the cells' cached system IDs hold more than one distinct non-blank value.
        /// Cells without a client or cached system are ignored.
        /// </summary>
        private bool HasMixedMsaSystems(List<VideoCellViewModelBase> videoCells)
        {
            return videoCells.Select(v => v.DataSource?.Client?.CachedSystem?.ID).Where(id => !string.IsNullOrWhiteSpace(id)).Distinct().Count() > 1;
        }

        protected override async Task ReloadTabAsyncInternal()
        {
            await base.ReloadTabAsyncInternal();
            CheckInvestigationNotificationsInSyncGroup(); // double-checking...logging in was happening too late
            return;
        }

        /// <summary>
        /// The sync state is backed up before the base applies the quality change.
        /// </summary>
        protected override void OnVideoQualityChanged()
        {
            this.CurrentSyncPlaybackManager.BackupSyncPlaybackState(true);
            base.OnVideoQualityChanged();
        }



        /// <summary>
        /// Null hides the notification. DisplayNotification replaces it with a new model each time.
        /// </summary>
        private SyncPlaybackNotificationModel _exportPlaylistNotification;

        public SyncPlaybackNotificationModel ExportPlaylistNotification
        {
            get { return _exportPlaylistNotification; }
            set { Set(ref _exportPlaylistNotification, value); }
        }

        public void DisplayNotification(string notificationMessage)
        {
            ExportPlaylistNotification = new SyncPlaybackNotificationModel(notificationMessage);
        }

        public void HideNotification()
        {
            ExportPlaylistNotification = null;
        }

        /// <summary>
        /// Rebuilds the definition's whole TrimmedClips list from the collection on every change.
        /// Added clips get a property handler and removed or replaced ones lose it, so moving a
        /// clip's Start or End also re-checks the dirty state.
        /// </summary>
        private void TrimmedClips_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.TabDefinition.TrimmedClips = this.TrimmedClips.Select(c => this.TabDefinition.ToSerExportClip(c)).ToList();

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (TrimmedClipModel clip in e.NewItems)
                {
                    clip.PropertyChanged += trimmedClipModel_PropertyChanged;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                foreach (TrimmedClipModel clip in e.OldItems)
                {
                    clip.PropertyChanged -= trimmedClipModel_PropertyChanged;
                }
            }

            this.CheckIsDirty();
        }

        /// <summary>
        /// Only changes to Start or End count toward the dirty state.
        /// </summary>
        private void trimmedClipModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("End")
               || e.PropertyName.Equals("Start"))
            {
                this.CheckIsDirty();
            }
        }

        /// <summary>
        /// Finds the first video cell whose source ID equals the clip's. It returns null for a null
        /// clip, an empty ID or no matching cell.
        /// </summary>
        IDataSourceViewModel GetClipDataSource(ExportClipModel exportClip)
        {
            if (exportClip == null || String.IsNullOrEmpty(exportClip.DataSourceID))
            {
                return null;
            }
            var dataSourceViewModel =
                CellViewModels.OfType<VideoCellViewModelBase>()
                .Select(vcvm => vcvm.DataSourceViewModel)
                .FirstOrDefault(dsvm => exportClip.DataSourceID.Equals(dsvm?.SerDataSource?.ID));
            return dataSourceViewModel;
        }

        /// <summary>
        /// Flags are checked in a fixed order, so an earlier one wins: dropdown, then timeline
        /// control (both give an arrow), then a selected clip with a thumb (horizontal scale), then
        /// a plain selected clip (grabber, or pressed grabber with the left button down). Otherwise
        /// the trim mode picks the cursor, but only with export permission, no clip being added and
        /// no drop in progress. If none of these applies, the current override is left in place.
        /// </summary>
        internal void UpdateClipTrimCursor(MouseEventArgs args)
        {
            if (this._isMouseOverClipDropdown)
            {
                CursorHelper.OverrideCursor(Cursors.Arrow);
            }
            else if (this._isMouseOverTimelineControl)
            {
                CursorHelper.OverrideCursor(Cursors.Arrow);
            }
            else if (this._isMouseOverASelectedClip && this._isMouseOverTimelineThumb)
            {
                CursorHelper.OverrideCursor(CursorHelper.HorizontalScaleCursor);
            }
            else if (this._isMouseOverASelectedClip &&
                (this._isMouseOverClipRightThumb || this._isMouseOverClipLeftThumb))
            {
                CursorHelper.OverrideCursor(CursorHelper.HorizontalScaleCursor);
            }
            else if (this._isMouseOverASelectedClip)
            {
                if (args != null && args.LeftButton == MouseButtonState.Pressed)
                {
                    CursorHelper.OverrideCursor(CursorHelper.GrabberClickCursor);
                }
                else
                {
                    CursorHelper.OverrideCursor(CursorHelper.GrabberCursor);
                }

            }
            else if (this.UserCanExport && !this.UserIsAddingExportClip && !this.IsTimelineDropTarget)
            {
                // Toggled and Mouseover show the bracket cursor, Move shows the grabber, Resize
                // shows the scale cursor, and Normal or any other value removes the override.
                switch (this.CurrentClipTrimMode)
                {
                    case ClipTrimMode.Toggled:
                    case ClipTrimMode.Mouseover:
                        CursorHelper.OverrideCursor(CursorHelper.TimelineBracketsCursor);
                        break;

                    case ClipTrimMode.Move:
                        if (args != null && args.LeftButton == MouseButtonState.Pressed)
                        {
                            CursorHelper.OverrideCursor(CursorHelper.GrabberClickCursor);
                        }
                        else
                        {
                            CursorHelper.OverrideCursor(CursorHelper.GrabberCursor);
                        }

                        break;

                    case ClipTrimMode.Resize:
                        CursorHelper.OverrideCursor(CursorHelper.HorizontalScaleCursor);
                        break;

                    case ClipTrimMode.Normal:
                    default:
                        CursorHelper.OverrideCursor(null);
                        break;
                }
            }
        }

        /// <summary>
        /// A failed query is logged and treated as no permission.
        /// </summary>
        private async Task SetExportPermissionAsync()
        {
            bool exportPermission = false;
            try
            {
                exportPermission = await this._securityManager.Repository.HasAddExportPermission();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            this.UserCanExport = exportPermission;
            Log.DebugFormat1("User does{0}have export permission.", exportPermission ? " " : " not ");
        }

        /// <summary>
        /// A null name, an empty one or one made only of whitespace fails, so "   " is rejected
        /// while " Case 7 " passes.
        /// </summary>
        private bool ValidateOnSave()
        {
            var isValid = true;
            var investigationName = String.Empty;

            if (!String.IsNullOrEmpty(this.InvestigationName))
            {
                investigationName = this.InvestigationName.Trim();
            }

            if (String.IsNullOrEmpty(investigationName))
            {
                isValid = false;

                return isValid;
            }

            return isValid;
        }

        /// <summary>
        /// Marks the save as in progress. A tab that was never saved, or whose ID is missing from
        /// the workspace's tab definitions, leaves edit mode and goes through Save As. Otherwise a
        /// valid name is copied into the definition and a saving message is sent for the update.
        /// </summary>
        private void ExecuteSaveInvestigationCommand()
        {
            this.SaveStatus = InvestigationSaveStatus.Saving;
            Log.Debug(DisplayName);

            //  If we haven't saved this yet, do that, as opposed to updating it
            if (this.SavedDefinition == null ||
                (this.TabDefinition != null &&
                    this.WorkspaceManager.TabDefinitions.FirstOrDefault(def => def.TabID == this.TabDefinition.TabID) == null))
            {
                this.InvestigationNameIsInEditMode = false;
                this.ExecuteTabSaveAsCommand().RunAsync();

                return;
            }

            if (this.ValidateOnSave())
            {
                Log.DebugFormat1("InvestigationSaveCommand({0})", this.InvestigationName);

                this.TabDefinition.Name = this.InvestigationName;

                // we are sending without userId because it is updating, not saving as
                this.Messenger.Send(new TabSavingMessage(this));
            }
        }

        /// <summary>
        /// Only re-evaluates the dirty state.
        /// </summary>
        private void UpdateExportClipSerDataMessageReceived(UpdateExportClipSerDataMessage obj)
        {
            this.CheckIsDirty();
        }

        /// <summary>
        /// Reads the pointer time last recorded by the export helper.
        /// </summary>
        internal DateTime GetLatestMouseTime()
        {
            return this._exportClipHelper.MouseTime.Value;
        }

        /// <summary>
        /// Resolves the clip under the pointer to the video cell source showing it, then asks the
        /// bookmark helper for an icon at the last pointer time. The right-button release is
        /// forwarded to that icon, and nothing happens when either lookup finds nothing.
        /// </summary>
        public void MouseRightButtonUp(MouseButtonEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            var dataSourceisDataSourceViewModel = GetClipDataSource(fe?.DataContext as ExportClipModel);
            if (dataSourceisDataSourceViewModel != null)
            {
                var icon = _clipBookmarkHelper.GetBookmarkIconAtTime(dataSourceisDataSourceViewModel, GetLatestMouseTime(), e);
                if (icon != null)
                {
                    icon.BookmarkIcon_MouseRightButtonUp(e.Source, e);
                }
            }
        }

        /// <summary>
        /// Runs its clip loading only while the export view model has no playlist, so a second call
        /// after loading adds nothing.
        /// </summary>
        public override async Task LoadTabDefinitionContentAsync()
        {
            await base.LoadTabDefinitionContentAsync();

            // need to update others when investigation updates
            if (this.TabDefinition != null)
            {
                if (ExportViewModel.ExportPlaylist == null)
                {
                    // Load the playlist
                    if (this.TabDefinition.Tab != null)
                    {
                        // The playlist is loaded as of the investigation definition
                        this.ExportViewModel.ExportPlaylist = this.TabDefinition.ExportPlaylist;

                        // Each clip takes the current system's ID and this export view model.
                        // Estimates are awaited one clip at a time, and the display name is taken
                        // as of the clip's start time.
                        foreach (ExportClipModel clip in this.ExportViewModel.ExportPlaylist.Clips)
                        {
                            clip.SystemId = _securityManager.SerSystem.ID;
                            clip.ExportViewModel = this.ExportViewModel;
                            await _exportClipHelper.GetExportEstimateAsync(clip);
                            clip.DataSourceName = clip.DataSource.GetNameAtDate(clip.Start);
                        }

                        this.AllTimelineClips.AddRange(this.ExportViewModel.ExportPlaylist.Clips);
                    }

                    // Adding each model fires TrimmedClips_CollectionChanged, which hooks its
                    // property handler, rebuilds the definition's list and re-checks dirty state.
                    // A stored clip without a storage source defaults to NVR normal storage.
                    foreach (var clip in this.TabDefinition.TrimmedClips)
                    {
                        this.TrimmedClips.Add(new TrimmedClipModel()
                        {
                            DataSourceID = clip.DataSourceId,
                            Start = clip.StartTime,
                            End = clip.EndTime,
                            DataStorageSource = clip.DataStorageSource != null ? (StorageSource)clip.DataStorageSource : StorageSource.NvrNormalOnly,
                            DataEncodingID = clip.DataEncodingID,
                        });
                    }

                    // Appended after the playlist clips, so a playlist clip, when there is one, is
                    // the first clip InitSyncPlaybackState centres on.
                    this.AllTimelineClips.AddRange(this.TrimmedClips);

                    this.ExportViewModel.RefreshExportClipsSerData();

                    // Set only after both clip lists are filled and the export data is refreshed.
                    this.ClipsLoaded = true;
                }
            }
        }

        private ClipDetailsViewModel _clipDetailsViewModel;

        /// <summary>
        /// Created on first read with this tab's dispatcher, unless one has been assigned through
        /// the setter before.
        /// </summary>
        public ClipDetailsViewModel ClipDetailsViewModel
        {
            get
            {
                if (this._clipDetailsViewModel == null)
                {
                    this._clipDetailsViewModel = new ClipDetailsViewModel(this.Dispatcher);
                }

                return this._clipDetailsViewModel;
            }
            set
            {
                this.Set(ref this._clipDetailsViewModel, value);
            }
        }

        /// <summary>
        /// Prefills the Save As dialog with the investigation name in place of the base default.
        /// </summary>
        protected override async Task<TabSaveAsWindowViewModel> GetTabSaveAsWindowViewModel(bool defaultToCollab,
            Type changingModeTo = null)
        {
            var vm = await base.GetTabSaveAsWindowViewModel(defaultToCollab, changingModeTo);

            vm.Name = InvestigationName;

            return vm;
        }

        /// <summary>
        /// Total cell definitions an investigation keeps, visible layout cells plus overflow, so
        /// drop indices run from 0 to 8.
        /// </summary>
        private static readonly int MAX_INVESTIGATION_CELL_COUNT = 9;
    }
}
