/*
 * Holds the bindable state of a tab: its commands, the lock-guarded list of cell view models,
 * layout selection, save and dirty state, and per-tab display settings that fall back to user
 * preferences. Assigning TabDefinition rewires a property observer that rebuilds the tab-mode view
 * model, and it recomputes dirtiness against SavedDefinition. Layout changes pass through
 * SetCurrentLayout, which first un-maximizes a maximized cell. When the new layout has fewer
 * cells, it asks the shutdown manager to close the trailing cells, and WriteCurrentLayout stores
 * the layout only if that succeeds; the notifications are then raised on the dispatcher. Lookup
 * helpers walk the cells in row-column order to find an empty cell, the maximized cell, or the
 * next cell of a given content type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.FullScreen;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Phoenix.Maps;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Serenity.Resources.Custom.Messages;
using CellContentType = Dranetia.Serenity.Interfaces.Custom.CellContentType;
using LayoutType = Dranetia.Phoenix.DataTypes.Enum.LayoutType;

namespace Dranetia.Phoenix.UI.Tab
{
    public partial class TabViewModel : TabViewModelBase, IDropTarget, ICellParentTabViewModel, ICustomTabControlViewModel, ITabViewModel
    {
        #region Commands

        public RelayCommand TabSaveCommand { get; private set; }
        public AsyncDelegateCommand TabSaveAsCommand { get; private set; }
        public RelayCommand TabSendCommand { get; private set; }
        public KeyBindingCommand ActivateCommand { get; set; }
        public KeyBindingCommand ActivateAltCommand { get; private set; }
        public KeyBindingCommand<FrameworkElement> HideAssignDialogCommand { get; private set; }
        public KeyBindingCommand<FrameworkElement> EscapeCommand { get; private set; }
        public KeyBindingCommand DisconnectCommand { get; private set; }
        public KeyBindingCommand ToggleSyncPlaybackGroupCommand { get; private set; }
        public KeyBindingCommand FastReverseCommand { get; private set; }
        public KeyBindingCommand FastForwardCommand { get; private set; }
        public KeyBindingCommand PlayPauseCommand { get; private set; }
        public KeyBindingCommand GoLiveCommand { get; private set; }
        public KeyBindingCommand FrameReverseCommand { get; private set; }
        public KeyBindingCommand FrameForwardCommand { get; private set; }
        public KeyBindingCommand SkipBackCommand { get; private set; }
        public KeyBindingCommand NextSourceCommand { get; private set; }
        public KeyBindingCommand PreviousSourceCommand { get; private set; }
        public RelayCommand<Type> ChangeTabModeCommand { get; private set; }

        /// <summary>
        /// Get-only, so the language allows it to be assigned only in a constructor or initializer.
        /// </summary>
        public AsyncOneAtATimeCommand RemoveSelfDowngradeCommand { get; }
        
        public RelayCommand<VideoAspectRatioMode> SetAspectRatioCommand { get; private set; }

        public RelayCommand<bool> SetThinCellBorderCommand { get; private set; }

        #endregion

        /// <summary>
        /// Returns a new list copied under _cellViewModelLock, so callers can enumerate it without
        /// holding the lock while the underlying collection changes; each read allocates a fresh
        /// copy.
        /// </summary>
        public virtual IReadOnlyList<CellViewModelBase> CellViewModels
        {
            get
            {
                lock (_cellViewModelLock)
                {
                    return _cellViewModels.ToList();
                }
            }
        }

        /// <summary>
        /// Exposes the live collection for change notifications, unlike the CellViewModels
        /// snapshot; readers of this reference do not go through the lock.
        /// </summary>
        public INotifyCollectionChanged ObservableCellViewModels => _cellViewModels;

        public CellViewModelBase SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                // Assigning the same instance again skips both the debug log and the change
                // notification.
                if (value == _selectedViewModel)
                {
                    return;
                }
                _selectedViewModel = value;
                Log.Debug($"SelectedViewModelChanged: {SelectedViewModel}");
                NotifyPropertyChanged();
            }
        }

        public InvestigationSaveStatus SaveStatus
        {
            get => _saveStatus;
            set
            {
                // Set reports whether the value changed, and SaveStatusString is computed from
                // SaveStatus, so its notification is raised only on a real change.
                if (Set(ref _saveStatus, value))
                {
                    NotifyPropertyChanged(nameof(SaveStatusString));
                }
            }
        }

        public string SaveStatusString
        {
            get
            {
                // Only Saved and Saving produce visible text; None, IsDirty and any value not
                // listed all show an empty string.
                switch (SaveStatus)
                {
                    case InvestigationSaveStatus.None:
                        {
                            return String.Empty;
                        }
                    case InvestigationSaveStatus.Saved:
                        {
                            return PhoenixStrings.InvestigationStatusSaved;
                        }
                    case InvestigationSaveStatus.Saving:
                        {
                            return PhoenixStrings.InvestigationStatusSaving;
                        }
                    case InvestigationSaveStatus.IsDirty:
                        {
                            return String.Empty;
                        }
                    default:
                        {
                            return String.Empty;
                        }
                }
            }
        }

        public virtual ObservableCollection<ISerCellGridDefinition> Layouts => LayoutManager.AllLayouts;

        /// <summary>
        /// Layouts are compared by Name rather than by reference, so a distinct layout object with
        /// the same name counts as a match.
        /// </summary>
        public override bool DoesCurrentLayoutMatch(LayoutType layoutType)
        {
            return CurrentLayout?.Name == LayoutManager.GetLayoutByEnum(layoutType)?.Name;
        }

        public bool ContainsPlugin()
        {
            // Works on the snapshot, so it is true as soon as any cell that implements
            // ICanShutdown reports a plugin.
            return CellViewModels.OfType<ICanShutdown>().Any(x => x.HasPlugin);
        }

        /// <summary>
        /// The shutdown manager calls back with whether closing succeeded: on success successAction
        /// is run through the dispatcher, otherwise the tab is reloaded; cancelClose is passed
        /// through unchanged.
        /// </summary>
        public async Task ShutdownPlugins(Action successAction, bool cancelClose = true)
        {
            await _shutdownManager.RequestClose(
                this,
                async x =>
                {
                    if (x)
                    {
                        Dispatcher.Dispatch(successAction);
                    }
                    else
                    {
                        await ReloadTabAsync();
                    }
                },
                cancelClose);
        }

        public override ITabDefinitionModel TabDefinition
        {
            get => _tabDefinition;
            set
            {
                // The comparison is by reference, so assigning an equivalent but different
                // definition object still raises notifications, recomputes dirtiness and rewires
                // the observer. The field is updated before the notifications so handlers see the
                // new definition. CurrentLayout is notified too because it reads
                // _tabDefinition.Layout.
                if (!ReferenceEquals(_tabDefinition, value))
                {
                    var oldTabDef = _tabDefinition;
                    _tabDefinition = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(CurrentLayout));
                    CheckIsDirty();

                    OnTabDefinitionChanged(oldTabDef, _tabDefinition);
                }
            }
        }

        public VideoQuality VideoQuality
        {
            // Reads and writes go straight to TabDefinition, and the setter has no equality check,
            // so every assignment notifies and reloads the tab.
            get => TabDefinition.VideoQuality;
            set
            {
                TabDefinition.VideoQuality = value;
                NotifyPropertyChanged();
                OnVideoQualityChanged();
            }
        }

        /// <summary>
        /// A maximized cell is flagged for a refresh before the reload. ReloadTabAsync is started
        /// here but not awaited, so the setter returns before the reload completes.
        /// </summary>
        protected virtual void OnVideoQualityChanged()
        {
            if (CellMaximizedInfo?.MaximizedCellViewModel != null)
            {
                CellMaximizedInfo.MaximizedCellViewModel.IsMaximizedCellRefreshActivated = true;
            }

            ReloadTabAsync().RunAsync();
        }

        public VideoAspectRatioMode VideoAspectRatio
        {
            // Fallback chain: the per-tab value, else the user preference, else the enum default.
            // A null per-tab value therefore means "follow the preference", which is what
            // ReceiveUserPreferenceChangedMessage resets it to.
            get => TabDefinition.VideoAspectRatio ??
                   WorkspaceManager?.UserPreferences?.VideoAspectRatioOption ?? default;
            set
            {
                // Unlike VideoQuality, this setter does nothing when the value is unchanged; a
                // real change goes through OnVideoQualityChanged and so also reloads the tab.
                if (TabDefinition.VideoAspectRatio != value)
                {
                    TabDefinition.VideoAspectRatio = value;
                    NotifyPropertyChanged();
                    OnVideoQualityChanged();
                }
            }
        }

        public bool CollapseSpaceBetweenCells
        {
            get
            {
                // In shared display mode the login configuration decides, and both the tab value
                // and the user preference are ignored.
                if (IsSharedDisplayMode)
                {
                    return _loginManager.ConfigurationModel.SharedModeCollapseSpaceBetweenCells;
                }
                // Because == binds tighter than ??, this reads as tab value ?? (preference ==
                // true), so a missing workspace manager or preference yields false.
                return TabDefinition.CollapseSpaceBetweenCells ??
                    WorkspaceManager?.UserPreferences?.CollapseSpaceBetweenCells == true;
            }
            set
            {
                // The setter writes the per-tab value even in shared display mode, where the
                // getter keeps returning the configuration value.
                if (TabDefinition.CollapseSpaceBetweenCells != value)
                {
                    TabDefinition.CollapseSpaceBetweenCells = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Preferences are matched by property name. When a preference changes, the tab-level
        /// override is cleared to null so the getter falls back to the new preference value, and
        /// the bound property is re-notified.
        /// </summary>
        private void ReceiveUserPreferenceChangedMessage(UserPreferenceChangedMessage msg)
        {
            if (msg.UserPreferenceName.Equals(nameof(ISerPhxUserPreferences.VideoAspectRatioOption)))
            {
                TabDefinition.VideoAspectRatio = null;
                NotifyPropertyChanged(nameof(VideoAspectRatio));
            }
            else if (msg.UserPreferenceName.Equals(nameof(ISerPhxUserPreferences.CollapseSpaceBetweenCells)))
            {
                TabDefinition.CollapseSpaceBetweenCells = null;
                NotifyPropertyChanged(nameof(CollapseSpaceBetweenCells));
            }
        }

        /// <summary>
        /// A null cell means a tab-wide action with no target cell. A non-null cell must be a
        /// TabCell owned by this tab and have an index inside the list, otherwise the action is
        /// refused. With no tab mode the action is allowed; otherwise the tab mode decides.
        /// </summary>
        public bool OnPerformingUserPlaybackAction(ITabCell cell, UserPlaybackAction action)
        {
            CellViewModelBase cellViewModelToControl = null;
            if (cell != null)
            {
                var tabCell = cell as TabCell;
                if (tabCell == null || tabCell.TabViewModel != this)
                {
                    return false;
                }

                //cell index out of range
                lock (_cellViewModelLock)
                {
                    // The bounds check and the read share one lock so the list cannot shrink
                    // between them. For example, Index 4 with 4 cell view models logs a warning
                    // and returns false.
                    if (tabCell.Index >= _cellViewModels.Count)
                    {
                        Log.Warn($"Index {tabCell.Index} of current cell is out of bounds with respect to cell view models. No of cell view models {_cellViewModels.Count}");
                        return false;
                    }

                    cellViewModelToControl = _cellViewModels[tabCell.Index];
                }

            }

            var tabModeViewModel = TabModeViewModel;
            if (tabModeViewModel == null)
            {
                return true;
            }

            return tabModeViewModel.OnPerformingUserPlaybackAction(cellViewModelToControl, action);
        }

        /// <summary>
        /// The old observer's TabMode handler is removed so the previous definition no longer
        /// drives the tab mode.
        /// </summary>
        private void OnTabDefinitionChanged(ITabDefinitionModel oldTabDefinition, ITabDefinitionModel newTabDefinition)
        {
            if (_tabDefinitionPropertyObserver != null)
            {
                _tabDefinitionPropertyObserver.UnregisterHandler(x => x.TabMode);
                _tabDefinitionPropertyObserver = null;
            }

            if (newTabDefinition != null)
            {
                // The current TabMode is applied directly below when it is not null; later changes
                // to it reach OnTabModeChanged through this handler.
                _tabDefinitionPropertyObserver = new PropertyObserver<ITabDefinitionModel>(newTabDefinition);

                _tabDefinitionPropertyObserver.RegisterHandler(
                    x => x.TabMode,
                    x => { OnTabModeChanged(x.TabMode); });

                if (newTabDefinition.TabMode != null)
                {
                    OnTabModeChanged(newTabDefinition.TabMode);
                }
            }

            // The collab processor receives both the old and the new definition, followed by a
            // monitor notification.
            _collabTabChangeProcessor?.OnTabDefinitionChanged(oldTabDefinition, _tabDefinition);

            ProcessSendMonitorNotification();
        }

        private void OnTabModeChanged(TabModeModel tabMode)
        {
            if (tabMode != null)
            {
                // A new tab-mode view model is created only when the existing one is not already
                // for this mode model, which avoids rebuilding on repeated notifications; a null
                // mode clears it.
                if (TabModeViewModel?.TabMode != tabMode)
                {
                    TabModeViewModel = _viewModelFactory.CreateTabModeViewModel(tabMode, this);
                }
            }
            else
            {
                TabModeViewModel = null;
            }
        }

        /// <summary>
        /// Both the dirty state and the "*" suffix in DisplayName depend on SavedDefinition, so
        /// both are refreshed when the saved baseline is replaced.
        /// </summary>
        public override void SavedDefinitionChanged()
        {
            CheckIsDirty();
            NotifyPropertyChanged(nameof(DisplayName));
        }

        public virtual ISerCellGridDefinition CurrentLayout
        {
            // The getter dereferences _tabDefinition without a null check. The setter routes
            // through SetCurrentLayout, so the un-maximize, shutdown and allow-list checks apply
            // to bound writes too.
            get => _tabDefinition.Layout;
            set => SetCurrentLayout(value);
        }

        public override string DisplayName
        {
            // Precedence: custom name, then null when there is no definition, then the saved name
            // with "*" when dirty, then a default name for an empty name, then the definition's
            // own name. For example, a dirty tab whose saved name is Lobby shows "Lobby*".
            get
            {
                if (CustomDisplayName.HasValue())
                {
                    return CustomDisplayName;
                }

                if (TabDefinition == null)
                {
                    return null;
                }

                if (IsDirty &&
                    SavedDefinition != null)
                {
                    return SavedDefinition.Name + "*";
                }

                if (string.IsNullOrEmpty(TabDefinition.Name))
                {
                    return GetDefaultName();
                }

                return TabDefinition.Name;
            }
        }

        protected virtual string GetDefaultName()
        {
            // Fills the untitled label with the layout name, or with an empty string when there is
            // no layout.
            return string.Format(PhoenixStrings.TabUntitledVideoLabel,
                CurrentLayout != null ? CurrentLayout.Name : string.Empty);
        }

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                // DisplayName adds "*" when dirty, so it is re-notified whenever the flag actually
                // changes.
                if (Set(ref _isDirty, value))
                {
                    NotifyPropertyChanged(nameof(DisplayName));
                }
            }
        }

        public bool IsReadOnly { get => _isReadOnly; protected set => Set(ref _isReadOnly, value); }

        public bool UserCanChangeCells
        {
            get
            {
                return _userCanChangeCells;
            }

            set
            {
                if (_userCanChangeCells != value)
                {
                    _userCanChangeCells = value;
                    NotifyPropertyChanged(nameof(UserCanChangeCells));
                }
            }
        }

        public bool HasSaveTabPermission { get => _hasSaveTabPermission; set => Set(ref _hasSaveTabPermission, value); }
        
        public bool HasSaveCollabTabPermission { get => _hasSaveCollabTabPermission; set => Set(ref _hasSaveCollabTabPermission, value); }
        /// <summary>
        /// Unlike its neighbours, this setter raises no change notification.
        /// </summary>
        public bool IsNewWindowCheckAutoPtz { get => _isNewWindowCheckAutoPtz; set => _isNewWindowCheckAutoPtz = value; }

        /// <summary>
        /// True when any video cell has an audio view model that has audio, is enabled and is
        /// explicitly not muted; cells of other types are ignored.
        /// </summary>
        public override bool HasAudio => CellViewModels.OfType<VideoCellViewModelBase>().Any(vcvm =>
            vcvm.AudioViewModel != null && vcvm.AudioViewModel.HasAudio &&
            vcvm.AudioViewModel.AudioEnabled && vcvm.AudioViewModel.IsMuted == false);

        /// <summary>
        /// Only predefined layouts pass, and WriteCurrentLayout refuses any layout that fails this
        /// check; the method is virtual so derived tabs can change the rule.
        /// </summary>
        protected virtual bool IsAllowedLayoutById(string id)
        {
            return LayoutManager.PredefinedLayouts.Any(g => g.ID.Equals(id));
        }

        public override void DecreaseLayout()
        {
            // LayoutManager picks the neighbouring layout from the current layout's ID; a null
            // result is ignored by SetCurrentLayout.
            var nextLayout = LayoutManager.GetDecreasingLayout(CurrentLayout.ID);
            SetCurrentLayout(nextLayout);
        }

        public override void IncreaseLayout()
        {
            var nextLayout = LayoutManager.GetIncreasingLayout(CurrentLayout.ID);
            SetCurrentLayout(nextLayout);
        }

        private void SetCurrentLayout(ISerCellGridDefinition layout, bool calledFromRemoteControl = false)
        {
            // Nothing happens for a null layout or for the layout already in use, so neither case
            // un-maximizes a cell or closes any cells.
            if (layout == null || CurrentLayout == layout)
            {
                return;
            }

            // The maximized cell is restored before the grid changes, so the new layout is applied
            // to the normal, non-maximized view.
            if (CheckIsMaximizedCellActivated())
            {
                // Obtain maximized cell view model. 
                // To unmaximize cell, call MaximizeCellCommand.Execute.
                var maximizedCellVM = GetMaximizedCellViewModel();
                maximizedCellVM.MaximizeCellCommand.Execute(null);
            }

            // When shrinking, the cells beyond the new count are handed to the shutdown manager,
            // and the layout is written only if closing succeeds. For example, going from 9 cells
            // to 4 passes CellViewModels.Skip(4), the last 5 cells. The request is not awaited,
            // and on failure the layout stays unchanged.
            int newLayoutCount = layout.Cells.Count;
            if (newLayoutCount < CurrentLayout.Cells.Count)
            {
                Trace.WriteLine("Preparing to set Current Layout to " + layout.ToString() + " from ShutdownManager" );                
                var cellsToShutdown = CellViewModels.Skip(newLayoutCount).ToList();
                _shutdownManager.RequestClose(cellsToShutdown, success =>
                {
                    if (success)
                    {
                        WriteCurrentLayout(layout, calledFromRemoteControl);
                    }
                }, true);
            }
            else
            {
                // Growing, or keeping the same cell count, needs no shutdown, so the layout is
                // written immediately.
                WriteCurrentLayout(layout, calledFromRemoteControl);
            }

        }

        protected void WriteCurrentLayout(ISerCellGridDefinition layout, bool calledFromRemoteControl = false)
        {
            // The reference check is repeated here because this method is also reached from the
            // shutdown callback and from derived classes. Each guard returns silently after only a
            // trace line.
            if (layout != null && TabDefinition.Layout != layout)
            {
                Trace.WriteLine("Setting current layout to " + layout.ToString());
                if (!IsAllowedLayoutById(layout.ID))
                {
                    Trace.WriteLine("Layout not allowed. Bail.");
                    return;
                }

                if (!IsFinishedLoading)
                {
                    Trace.WriteLine("Not finished loading. Bail.");
                    return;
                }

                Trace.WriteLine("Pre Setting CurrentLayout to value.");
                // PreCurrentLayoutChanged runs before the definition is modified, so its override
                // still sees the old layout.
                PreCurrentLayoutChanged();
                Trace.WriteLine("Setting CurrentLayout to value.");
                _tabDefinition.Layout = layout;
                // Records whether the change came from remote control; the same flag is passed to
                // the collab notification below.
                _tabDefinition.IsRemoteControlled = calledFromRemoteControl;

                // The definition is updated synchronously, but the notifications, the dirty check
                // and the collab and monitor notifications are queued on the dispatcher.
                Dispatcher.Dispatch(() =>
                {
                    NotifyPropertyChanged(nameof(CurrentLayout));
                    NotifyPropertyChanged(nameof(TabDefinition));
                    NotifyPropertyChanged(nameof(DisplayName));
                    CheckIsDirty();

                    ProcessSendCollabTabNotification(calledFromRemoteControl);
                    ProcessSendMonitorNotification();
                });
            }
        }

        public void ChangeLayout(ISerCellGridDefinition layoutDefinition, bool calledFromRemoteControl = false)
        {
            SetCurrentLayout(layoutDefinition, calledFromRemoteControl);
        }

        public override void ChangeLayout(LayoutType layoutType, bool calledFromRemoteControl = false)
        {
            Trace.WriteLine("Attempting to set Current Layout to " + layoutType.ToString());
            // The enum is resolved through LayoutManager and then passed through the same path as
            // the object overload above.
            SetCurrentLayout(LayoutManager.GetLayoutByEnum(layoutType), calledFromRemoteControl);
        }

        public bool CheckIsDirty()
        {
            // While the object is being constructed, the method reports clean and leaves IsDirty
            // and SaveStatus untouched.
            if (_isConstructing)
            {
                return false;
            }
            // A tab that has never been saved is always dirty; otherwise it is dirty when its
            // definition is not equivalent to the saved baseline.
            IsDirty = SavedDefinition == null || !SavedDefinition.IsEquivalentTo(_tabDefinition);
            // Retrim tabs skip the status change and the message. For other tabs, every call made
            // while dirty sends ActiveWorkspaceIsDirtyMessage again, and a Saved status drops to
            // IsDirty.
            if (!(this is RetrimTabViewModel) && IsDirty)
            {
                if (SaveStatus == InvestigationSaveStatus.Saved)
                {
                    SaveStatus = InvestigationSaveStatus.IsDirty;
                }
                Messenger?.Send(new ActiveWorkspaceIsDirtyMessage());
            }
            return IsDirty;
        }

        /// <summary>
        /// Returns null when no cells are loaded. A maximized cell wins whatever its content;
        /// otherwise the first cell in row-column order with no CellInfo, Empty content or a
        /// StaticImage is returned.
        /// </summary>
        public CellViewModelBase GetFirstEmptyCellViewModel()
        {
            CellViewModelBase emptyViewModel = null;
            var connectedViewModels = GetViewModelsInRowColumnOrder();

            if (connectedViewModels == null || connectedViewModels.Count == 0)
            {
                // if the tabDefinition is connected, but the tabDefinition connected set hasn't been loaded yet
                // we have an empty list
                return null;
            }

            var maximized = connectedViewModels.FirstOrDefault(c => c.IsMaximizedCellActivated);
            if(maximized != null)
            {
                return maximized;
            }

            for (int i = 0; i < connectedViewModels.Count; i++)
            {
                if (connectedViewModels[i].CellInfo == null || 
                    connectedViewModels[i].CellInfo.ContentType == CellContentType.Empty ||
                    connectedViewModels[i].CellInfo.ContentType == CellContentType.StaticImage)
                {
                    emptyViewModel = connectedViewModels[i];
                    break;
                }
            }

            return emptyViewModel;
        }

        /// <summary>
        /// A maximized cell is returned only if its content type matches the target or it has no
        /// CellInfo, and otherwise null.
        /// </summary>
        public CellViewModelBase GetNextCellViewModel(CellContentType targetTypeOfCell)
        {
            var connectedViewModels = GetViewModelsInRowColumnOrder();
            if (connectedViewModels == null || connectedViewModels.Count == 0)
            {
                // if the tabDefinition is connected, but the tabDefinition connected set hasn't been loaded yet
                // we have an empty list
                return null;
            }

            var maximized = connectedViewModels.FirstOrDefault(c => c.IsMaximizedCellActivated);
            if (maximized != null)
            {
                if ((maximized.CellInfo?.ContentType ?? targetTypeOfCell) != targetTypeOfCell)
                {
                    return null;
                }

                return maximized;
            }

            //Get Next one spot from selected cell
            var selected = connectedViewModels.FirstOrDefault(cell => cell.IsSelected);
            // The search starts just after the selected cell and wraps around, ending with the
            // selected cell itself. For example, with 4 cells and index 2 selected it checks 3, 0,
            // 1, then 2. Cells without CellInfo count as matches, and with no selection the result
            // is null.
            var selectedIndex = connectedViewModels.IndexOf(selected);
            if (selectedIndex != -1)
            {
                for (int i = 1; i <= connectedViewModels.Count; i++)
                {
                    var cell = connectedViewModels[(i + selectedIndex) % connectedViewModels.Count];
                    var typeOfCell = cell.CellInfo?.ContentType ?? targetTypeOfCell;

                    if (typeOfCell == targetTypeOfCell)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }

        //To be used in selection shortcut commands, i.e. NEXT CELL, PREVIOUS CELL commands 
        public override bool HasSelectedCell => GetSelectedCellViewModel() != null;

        /// <summary>
        /// Scans the CellViewModels snapshot and skips null entries.
        /// </summary>
        public CellViewModelBase GetMaximizedCellViewModel()
        {
            return CellViewModels.FirstOrDefault(v => v != null && v.IsMaximizedCellActivated);
        }

        /// <summary>
        /// The index refers to CellViewModels order rather than row-column order, and it is null
        /// when no cell is maximized.
        /// </summary>
        public int? GetMaximizedCellIndex()
        {
            var maximizedCell = GetMaximizedCellViewModel();
            int? maximizedCellIndex = null;

            if (maximizedCell != null)
            {
                // Get Maximized Cell Index
                maximizedCellIndex = CellViewModels.IndexOf(maximizedCell);
            }

            return maximizedCellIndex;
        }

        public bool CheckIsMaximizedCellActivated()
        {
            return GetMaximizedCellViewModel() != null;
        }

        /// <summary>
        /// Saving is allowed for users who are not local admins, or when multiple sites are
        /// configured; an unknown user is treated as a local admin. It is also refused while a save
        /// is in progress.
        /// </summary>
        private bool CanExecuteTabSaveCommand()
        {
            // local admins should not be able to save 
            // unless they have more than one site
           return (!(_securityManager.SerUser?.IsLocalAdmin ?? true) || _loginManager.ConfigurationModel.UseMultipleSites) &&
                SaveStatus != InvestigationSaveStatus.Saving;
        }

        public void ExecuteTabSaveCommand()
        {
            // Saving is set first, which also disables this command's CanExecute until the status
            // changes again.
            SaveStatus = InvestigationSaveStatus.Saving;

            // Tab name and type set in the InvestigationWriteService: Save method, since new user created 
            // tabs will get there name and type at that time
            Log.Debug(DisplayName);
            // A tab never saved, or one whose TabID is missing from the workspace's tab
            // definitions, goes through Save As instead; that path is not awaited and returns here
            // while the status is still Saving.
            if (SavedDefinition == null ||
                ((TabDefinition != null) && WorkspaceManager.TabDefinitions.FirstOrDefault(def => 
                    def.TabID == TabDefinition.TabID) == null))
            {
                // Configured Tab, open Save As to name the display (i.e. Tab) and store it's Workspace Hierarchy. 
                ExecuteTabSaveAsCommand().RunAsync();
                return;
            }
            
            Messenger.Send(new TabSavingMessage(this));
        }
        
        /// <summary>
        /// The same permission rule as Save, without the in-progress check.
        /// </summary>
        private bool CanExecuteTabSaveAsCommand()
        {
            // local admin should not be able to save a tab when they only have a default workspace
            return !(_securityManager.SerUser?.IsLocalAdmin ?? true) || _loginManager.ConfigurationModel.UseMultipleSites;
        }

        public async Task ExecuteTabSaveAsCommand()
        {
            // The dialog defaults to collab when the tab is currently in collab mode.
            var vm = await GetTabSaveAsWindowViewModel(TabDefinition?.TabMode is CollabTabModeModel);

            OnTabSaveAs(vm);
        }

        protected virtual async Task<TabSaveAsWindowViewModel> GetTabSaveAsWindowViewModel(bool defaultToCollab, Type changingModeTo = null)
        {
            var vm = _viewModelFactory.CreateTabSaveAsWindowViewModel(this);
            // The checkbox needs the collab permission and a plain Tab type. A sequence-mode tab
            // hides it unless collab is the default, and it is pre-checked only when it is visible
            // and collab is the default.
            vm.IsCollabTabCheckBoxVisible = await _securityManager.Repository.HasCollabTabPermission() &&
                                            TabDefinition.TabType == TabType.Tab;
            //We can't be collab tab if we are sequence tab for now, so turn off the checkbox because of that
            if (TabDefinition.TabMode is SequenceTabModeModel && !defaultToCollab)
            {
                vm.IsCollabTabCheckBoxVisible = false;
            }

            vm.ChangingModeTo = changingModeTo;

            if (vm.IsCollabTabCheckBoxVisible && defaultToCollab)
            {
                vm.SaveAsCollabTab = true;
            }

            return vm;
        }

        public bool ShouldShowTabSendMenuItem
        {
            get
            {
                // The menu item is shown whenever multiple sites are configured; otherwise it
                // depends on the remote views permission.
                if (_loginManager.ConfigurationModel.UseMultipleSites)
                {
                    return true;
                }

                return SavedViewManager.HasLaunchRemoteViewsPermissions;
            }
        }
    }
}
