/*
 * Cycles a list of data sources through the cells of the parent tab's grid, with an ICellSequencer
 * doing the stepping and this class acting as its host. It owns the commands for start, pause,
 * prev, next, drag-drop and delete, and an edit mode. Entering edit mode pauses playback and
 * clones the model; cancel restores that clone, and save copies the working model onto the
 * persisted one. WasPlaying carries the play state across edit and unload, so playback resumes
 * afterwards. The sequencer calls back in to find, load, reload and close cells; those reads of
 * the parent's cell collection are taken under _cellLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public class SequenceTabModeViewModel : TabModeViewModel, ICellSequencerHost
    {
        /// <summary>
        /// Options exposed through ReplacementMethods; one static list is shared by every instance.
        /// </summary>
        private static readonly List<ReplacementMethodType> REPLACEMENT_METHODS = new List<ReplacementMethodType>
        {
            ReplacementMethodType.FULL_GRID_AT_ONCE,
            ReplacementMethodType.ONE_AT_A_TIME
        };

        private static readonly List<TimeUnit> TIME_UNITS
           = new List<TimeUnit>()
           {
               TimeUnit.Seconds,
               TimeUnit.Minutes
           };
        /// <summary>
        /// Maps a property name to its PropertyInfo for the model properties that
        /// OnTabModePropertyChanged copies straight onto the persisted model, without waiting for
        /// an explicit save; filled once by the static constructor.
        /// </summary>
        protected static readonly Dictionary<string, PropertyInfo> SEQUENCE_AUTO_PERSIST_PROPERTIES;

        static SequenceTabModeViewModel()
        {
            var sequenceType = typeof (SequenceTabModeModel);
            SEQUENCE_AUTO_PERSIST_PROPERTIES = new Dictionary<string, PropertyInfo>();
            AddAutoPersistProperty(SEQUENCE_AUTO_PERSIST_PROPERTIES, sequenceType, nameof(SequenceTabModeModel.DwellTime));
            AddAutoPersistProperty(SEQUENCE_AUTO_PERSIST_PROPERTIES, sequenceType, nameof(SequenceTabModeModel.DwellTimeUnit));
            AddAutoPersistProperty(SEQUENCE_AUTO_PERSIST_PROPERTIES, sequenceType, nameof(SequenceTabModeModel.ReplacementMethod));
            AddAutoPersistProperty(SEQUENCE_AUTO_PERSIST_PROPERTIES, sequenceType, nameof(SequenceTabModeModel.IsSidePanelExpanded));
        }

        /// <summary>
        /// Keys each entry by the reflected property's Name. A name with no public property makes
        /// GetProperty return null, so the Add line throws NullReferenceException; registering the
        /// same name twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        protected static void AddAutoPersistProperty(Dictionary<string, PropertyInfo> dict, Type classType, string property)
        {
            var propertyInfo = classType.GetProperty(property);
            dict.Add(propertyInfo.Name, propertyInfo);
        }
        /// <summary>
        /// Interval given to both the prev and the next action delayers; their callbacks receive a
        /// step count that is passed on to the sequencer.
        /// </summary>
        private static readonly TimeSpan DELAY_TIME = TimeSpan.FromMilliseconds(700);

        /// <summary>
        /// Actions that do not pause a playing sequence in OnPerformingUserPlaybackAction; every
        /// other allowed action pauses it.
        /// </summary>
        private static readonly ReadOnlyCollection<UserPlaybackAction> NON_AUTO_PAUSE_ACTIONS
            = new List<UserPlaybackAction> {UserPlaybackAction.EscapeButtonPressed}.AsReadOnly();

        /// <summary>
        /// OnPerformingUserPlaybackAction returns false for these before any pause check, so they
        /// neither go ahead through this mode nor pause playback.
        /// </summary>
        private static readonly ReadOnlyCollection<UserPlaybackAction> DISALLOWED_USER_ACTIONS
            = new List<UserPlaybackAction>
            {
                UserPlaybackAction.AssigningCellDataSource,
                UserPlaybackAction.AssigningCellDataSourceViaBookmark,
                UserPlaybackAction.AssigningCellPlugin
            }.AsReadOnly();

        /// <summary>
        /// Virtual so a derived mode can supply its own set of non-pausing actions.
        /// </summary>
        protected virtual IList<UserPlaybackAction> NonAutoPauseActions => NON_AUTO_PAUSE_ACTIONS;

        /// <summary>
        /// When false, CanAddDataSource rejects a source whose ID is already in the list; the
        /// constructor sets it to true.
        /// </summary>
        protected bool AllowDuplicateDataSourcesInSourceList;

        public RelayCommand<DataSourceArgs> DataSourcesDroppedCommand { get; private set; }
        public RelayCommand<object> DeleteDataSourcesCommand { get; private set; }
        public RelayCommand EnterEditModeCommand { get; private set; }
        public RelayCommand SaveEditModeCommand { get; private set; }
        public RelayCommand CancelEditModeCommand { get; private set; }
        public RelayCommand StartSequenceCommand { get; private set; }
        public RelayCommand PauseSequenceCommand { get; private set; }
        public RelayCommand<BeforeDropArgs> BeforeItemsRearrangedCommand { get; private set; }
        public ICommand PrevCommand { get; }
        public ICommand NextCommand { get; }

        private bool _isEditMode;
        /// <summary>
        /// Snapshot cloned on entering edit mode and put back by cancel.
        /// </summary>
        private SequenceTabModeModel _beforeEditTabMode;

        private bool _isPlaying;
        /// <summary>
        /// Null means not yet recorded; the resume checks use "!= false", so null is treated like
        /// true.
        /// </summary>
        private bool? _wasPlaying;
        /// <summary>
        /// Null before the first load; UnloadTabModeAsync treats null like true when deciding
        /// whether to record WasPlaying.
        /// </summary>
        private bool? _isLoaded;

        private readonly ICellSequencer _cellSequencer;

        private DataSourceModel _lastDataSourceStreamed;
        private DataSourceModel _selectedItem;

        /// <summary>
        /// Guards reads of ParentTabViewModel's cells made from the sequencer callbacks; only the
        /// snapshot is taken under it, and awaits happen after release.
        /// </summary>
        protected object _cellLock = new object();
        /// <summary>
        /// Cell count at the last start or tab reload; OnTabReloaded compares against it to detect
        /// a layout change.
        /// </summary>
        private int _lastKnownCellCount;
        /// <summary>
        /// Each step command stops the other direction's delayer before queuing its own, so a quick
        /// next after prev drops the pending prev.
        /// </summary>
        private readonly IActionDelayer _prevActionDelayer;
        private readonly IActionDelayer _nextActionDelayer;

        /// <summary>
        /// Commands get their CanExecute delegates here; the sequencer gets this instance as host
        /// and the current model. The maximize message is registered with parentTabViewModel as the
        /// MVVM Light token, so only messages sent with that token reach this instance. Cleanup
        /// unregisters both messages.
        /// </summary>
        public SequenceTabModeViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory, SequenceTabModeModel tabMode, TabViewModel parentTabViewModel, ICellSequencer cellSequencer) :
            base(securityManager, schedulerFactory, tabMode, parentTabViewModel)
        {
            this.DataSourcesDroppedCommand = new RelayCommand<DataSourceArgs>(this.ExecuteDataSourcesDroppedCommand, this.CanExecuteDataSourcesDroppedCommand);
            this.DeleteDataSourcesCommand = new RelayCommand<object>(this.ExecuteDeleteDataSourcesCommand, this.CanExecuteDeleteDataSourcesCommand);
            this.EnterEditModeCommand = new RelayCommand(this.ExecuteEnterEditModeCommand, this.CanExecuteEditCommand);
            this.SaveEditModeCommand = new RelayCommand(this.ExecuteSaveEditModeCommand);
            this.CancelEditModeCommand = new RelayCommand(this.ExecuteCancelEditModeCommand);
            this.StartSequenceCommand = new RelayCommand(this.ExecuteStartSequenceCommand, this.CanExecuteStartSequenceCommand);
            this.PauseSequenceCommand = new RelayCommand(this.ExecutePauseSequenceCommand, this.CanExecutePauseSequenceCommand);
            this.BeforeItemsRearrangedCommand = new RelayCommand<BeforeDropArgs>(this.ExecuteBeforeItemsRearranged);
            PrevCommand = new RelayCommand(ExecutePrevCommand, CanExecutePrevCommand);
            NextCommand = new RelayCommand(ExecuteNextCommand, CanExecuteNextCommand);
            _cellSequencer = cellSequencer;
            _cellSequencer.Host = this;
            // The "as" cast leaves the sequencer's model null when the mode is not a
            // SequenceTabModeModel; OnTabModeChanged keeps it in step after later changes.
            _cellSequencer.TabMode = TabMode as SequenceTabModeModel;

            Messenger.Default.Register<CellMaximizedChangeMessage>(this, parentTabViewModel,
                ReceiveCellMaximizedChangeMessage);
            Messenger.Default.Register<TabSavedMessage>(this, ReceiveTabSavedMessage);

            this.AllowDuplicateDataSourcesInSourceList = true;
            _prevActionDelayer = schedulerFactory.GetActionDelayer(DELAY_TIME, false, true);
            _nextActionDelayer = schedulerFactory.GetActionDelayer(DELAY_TIME, false, true);
        }

        /// <summary>
        /// Stepping needs at least one source and is blocked while editing.
        /// </summary>
        private bool CanExecutePrevCommand()
        {
            return IsEditMode == false && DataSourcesToSequence.Count > 0;
        }

        /// <summary>
        /// The delayer runs the callback with a step count. A manual step first pauses a playing
        /// sequence, so the user stays on the chosen sources. The sequencer's Previous task is
        /// started with RunAsync and not awaited here.
        /// </summary>
        private void ExecutePrevCommand()
        {
            _nextActionDelayer.Stop();
            _prevActionDelayer.Execute(steps =>
            {
                if (IsPlaying)
                {
                    Log.Info("Pausing sequence because the action " + nameof(PrevCommand) + " was executed.");
                    PauseSequence();
                    ParentTabViewModel?.Dispatcher.Dispatch(() =>
                    {
                        // The pause can be a bit delayed so we need to refresh the start command to become enabled 
                        StartSequenceCommand.RaiseCanExecuteChanged();
                    });
                }

                CellSequencer.Previous(steps).RunAsync();
            });
        }

        private bool CanExecuteNextCommand()
        {
            return IsEditMode == false && DataSourcesToSequence.Count > 0;
        }

        /// <summary>
        /// Mirror of ExecutePrevCommand in the forward direction; it cancels any pending prev
        /// before queuing.
        /// </summary>
        private void ExecuteNextCommand()
        {
            _prevActionDelayer.Stop();
            _nextActionDelayer.Execute(steps =>
            {
                if (IsPlaying)
                {
                    Log.Info("Pausing sequence because the action " + nameof(NextCommand) + " was executed.");
                    PauseSequence();
                    ParentTabViewModel?.Dispatcher.Dispatch(() =>
                    {
                        // The pause can be a bit delayed so we need to refresh the start command to become enabled 
                        StartSequenceCommand.RaiseCanExecuteChanged();
                    });
                }
                CellSequencer.Next(steps).RunAsync();
            });
        }

        /// <summary>
        /// After this tab is saved, the persisted definition may be the very instance in use.
        /// Re-running SetTabMode swaps in a clone, so later edits do not touch the saved object.
        /// </summary>
        private void ReceiveTabSavedMessage(TabSavedMessage msg)
        {
            if (msg.Tab == ParentTabViewModel)
            {
                SetTabMode(TabMode);
            }
        }

        public override TabModeModel TabMode
        {
            get { return base.TabMode; }
            // Every assignment goes through SetTabMode, so the persisted instance is never
            // installed directly as the working model.
            internal set { SetTabMode(value); }
        }

        /// <summary>
        /// Compares by reference. If value is the persisted model, a clone is installed instead;
        /// any other SequenceTabModeModel is used as is. A value of another TabModeModel type
        /// becomes null through the cast and is assigned as null.
        /// </summary>
        private void SetTabMode(TabModeModel value)
        {
            SequenceTabModeModel seqTabMode = value as SequenceTabModeModel;
            if (seqTabMode != null)
            {
                // ReSharper disable once PossibleUnintendedReferenceComparison
                // ReSharper disable once AssignNullToNotNullAttribute
                if (seqTabMode == PersistedSequenceTabMode) seqTabMode = seqTabMode.Clone() as SequenceTabModeModel;
            }

            base.TabMode = seqTabMode;
        }

        /// <summary>
        /// A drag rearrange is cancelled when HandleAutoEditMode cannot get into edit mode, for
        /// example when the side panel is collapsed.
        /// </summary>
        private void ExecuteBeforeItemsRearranged(BeforeDropArgs args)
        {
            if (!HandleAutoEditMode())
            {
                args.CancelDrop = true;
            }
        }

        private bool CanExecuteDeleteDataSourcesCommand(object arg)
        {
            return IsEditMode;
        }

        private bool CanExecuteDataSourcesDroppedCommand(DataSourceArgs arg)
        {
            return true;
        }

        private bool CanExecuteEditCommand()
        {
            return true;
        }

        /// <summary>
        /// CheckIsDirty runs first, while the working model still differs from the persisted one,
        /// and sets the parent's IsDirty. The parent tab is saved only when it already has a saved
        /// definition and a non-empty TabID; otherwise the copy stays in memory. IsEditMode is
        /// cleared before the resume check because CanExecuteStartSequenceCommand refuses while
        /// editing.
        /// </summary>
        protected virtual void ExecuteSaveEditModeCommand()
        {
            CheckIsDirty();

            IsEditMode = false;
            SequenceTabMode.CopyTo(PersistedSequenceTabMode);
            if (ParentTabViewModel != null 
                && ParentTabViewModel.SavedDefinition != null 
                && ParentTabViewModel.TabDefinition != null 
                && ParentTabViewModel.TabDefinition.TabID != Guid.Empty)
            {
                ParentTabViewModel.ExecuteTabSaveCommand();
            }

            if (WasPlaying != false && StartSequenceCommand.CanExecute(null))
            {
                StartSequenceCommand.Execute(null);
            }
        }

        /// <summary>
        /// Restores the snapshot through the TabMode setter. Edit mode is left before the resume
        /// check, because the start command cannot run while editing.
        /// </summary>
        private void ExecuteCancelEditModeCommand()
        {
            TabMode = _beforeEditTabMode;
            IsEditMode = false;

            if (WasPlaying != false && StartSequenceCommand.CanExecute(null))
            {
                StartSequenceCommand.Execute(null);
            }
        }

        /// <summary>
        /// WasPlaying is recorded before pausing so save or cancel can resume. The snapshot is a
        /// clone, so edits to the live model do not reach it. Selecting index 0 does nothing on an
        /// empty list.
        /// </summary>
        private void ExecuteEnterEditModeCommand()
        {
            WasPlaying = IsPlaying;

            if (IsPlaying)
            {
                PauseSequence();
            }

            _beforeEditTabMode = SequenceTabMode.Clone() as SequenceTabModeModel;
            IsEditMode = true;
            SelectItemInListControl(0);
        }

        /// <summary>
        /// The argument is an IList when several rows are selected, or the single item otherwise.
        /// The index of the first removed item is kept so its neighbour can be selected afterwards.
        /// For example, with items 2 and 5 removed from a list of 7, index 2 is kept, and the item
        /// that was at 3 gets selected. Cast throws InvalidCastException if an element is not an
        /// IxmeriaDataSourceModel.
        /// </summary>
        private void ExecuteDeleteDataSourcesCommand(object arg)
        {
            int indexToSelect = -1;

            // if more than one item is selected, the object will be an IList
            if (arg is IList && ((IList) arg).Count > 0)
            {
                if (HandleAutoEditMode())
                {
                    // ToList copies the selection first, so the loop never enumerates the argument
                    // list while DataSources is changing.
                    foreach (IxmeriaDataSourceModel dataSource in ((IList) arg).Cast<IxmeriaDataSourceModel>().ToList())
                    {
                        if (indexToSelect == -1)
                        {
                            indexToSelect = SequenceTabMode.DataSources.IndexOf(dataSource);
                        }

                        // A failed Remove clears the remembered index; a later item in the loop
                        // can set it again.
                        if (!SequenceTabMode.DataSources.Remove(dataSource)) indexToSelect = -1;
                    }
                }
            }
            else
            {
                // if only one item is selected, the arg will be the actual selected object
                var serDataSource = arg as IxmeriaDataSourceModel;

                if (serDataSource != null)
                {
                    if (HandleAutoEditMode())
                    {
                        if (indexToSelect == -1)
                        {
                            indexToSelect = SequenceTabMode.DataSources.IndexOf(serDataSource);
                        }

                        if (!SequenceTabMode.DataSources.Remove(serDataSource)) indexToSelect = -1;
                    }
                }
            }

            SelectItemInListControl(indexToSelect);
        }

        /// <summary>
        /// Negative input leaves the selection unchanged. An index past the end is clamped to the
        /// last item, so index 5 in a list of 3 selects index 2. On an empty list the clamp gives
        /// -1 and nothing is selected.
        /// </summary>
        private void SelectItemInListControl(int indexToSelect)
        {
            if (indexToSelect >= 0)
            {
                int idx = indexToSelect;

                if (idx > (SequenceTabMode.DataSources.Count - 1))
                {
                    idx = SequenceTabMode.DataSources.Count - 1;
                }

                if (idx >= 0 && idx <= (SequenceTabMode.DataSources.Count - 1))
                {
                    SelectedItem = SequenceTabMode.DataSources[idx];
                }
            }
        }

        public SequenceTabModeModel SequenceTabMode => TabMode as SequenceTabModeModel;

        /// <summary>
        /// Keeps the sequencer pointed at the current model after every change. SequenceTabMode is
        /// derived from TabMode, so it has to be announced here by hand.
        /// </summary>
        protected override void OnTabModeChanged(TabModeModel oldTabMode, TabModeModel newTabMode)
        {
            base.OnTabModeChanged(oldTabMode, newTabMode);

            if (_cellSequencer != null)
            {
                _cellSequencer.TabMode = SequenceTabMode;
            }

            NotifyPropertyChanged(nameof(SequenceTabMode));
        }

        public List<ReplacementMethodType> ReplacementMethods => REPLACEMENT_METHODS;

        public List<TimeUnit> TimeUnits => TIME_UNITS;

        /// <summary>
        /// Changing edit mode asks WPF's CommandManager to re-query command availability; the prev,
        /// next, start and delete checks all read IsEditMode.
        /// </summary>
        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                if (Set(ref _isEditMode, value))
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Hooks fire only on an actual change; both start and pause availability depend on this
        /// value.
        /// </summary>
        public bool IsPlaying
        {
            get => _isPlaying;
            set
            {
                if (Set(ref _isPlaying, value))
                {
                    IsPlayingChanged();
                    StartSequenceCommand.RaiseCanExecuteChanged();
                    PauseSequenceCommand.RaiseCanExecuteChanged();
                }
            }
        }

        protected virtual void IsPlayingChanged() {}

        public bool? WasPlaying
        {
            get => _wasPlaying;
            set => Set(ref _wasPlaying, value);
        }

        public bool? IsLoaded
        {
            get => _isLoaded;
            set => Set(ref _isLoaded, value);
        }
        public virtual bool CanDragDropSourceList => true;

        /// <summary>
        /// Sources are inserted at the drop index, which advances after each insert so they keep
        /// their dragged order. For example, A and B dropped at 2 land at 2 and 3. A source the
        /// repository cannot find (null) is skipped without moving the index. A rejected duplicate
        /// is also skipped. Each fetch is awaited before the next insert.
        /// </summary>
        private async void ExecuteDataSourcesDroppedCommand(DataSourceArgs args)
        {
            if (HandleAutoEditMode())
            {
                var insertIndex = args.DropInfo.InsertIndex;
                foreach (var launchDataSource in args.LaunchDataSources)
                {
                    var sourceModel = await SecurityManager.Repository.DataSources.GetDataSourceAsync(launchDataSource.ID);
                    if (sourceModel != null)
                    {
                        IxmeriaDataSourceModel d = new IxmeriaDataSourceModel(sourceModel);
                        if (CanAddDataSource(sourceModel))
                        {
                            SequenceTabMode.DataSources.Insert(insertIndex, d);
                            insertIndex++; // to ensure these will be added in the right order...
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Duplicates are judged by ID only; with duplicates allowed, every source passes.
        /// </summary>
        private bool CanAddDataSource(ISerDataSource serDataSource)
        {
            var result = true;
            if (!AllowDuplicateDataSourcesInSourceList &&
                SequenceTabMode.DataSources.Any(d => d.ID == serDataSource.ID))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Outside edit mode, an expanded side panel triggers edit mode, which pauses playback. The
        /// return value says whether the mode is now editing, and callers abandon their change when
        /// it is false. With the panel collapsed and no edit in progress, this returns false.
        /// </summary>
        protected virtual bool HandleAutoEditMode()
        {
            if (!IsEditMode && SequenceTabMode.IsSidePanelExpanded)
            {
                EnterEditModeCommand.ExecuteIfCan();
            }

            return IsEditMode;
        }

        public override bool IsLocked => true;

        /// <summary>
        /// Null when the parent, its definition or a sequence-typed mode is missing; several checks
        /// treat null as not saved.
        /// </summary>
        protected SequenceTabModeModel PersistedSequenceTabMode => ParentTabViewModel?.TabDefinition?.TabMode as SequenceTabModeModel;

        /// <summary>
        /// Resumes playback when WasPlaying is true or still null. On a first load the value is
        /// null, so the sequence starts whenever the start command allows it.
        /// </summary>
        public override Task LoadTabModeAsync()
        {
            IsLoaded = true;
            if (WasPlaying != false)
            {
                StartSequenceCommand.ExecuteIfCan();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// WasPlaying is recorded only when the mode was loaded or never marked. A second unload
        /// then cannot overwrite it with the false left by the pause below.
        /// </summary>
        public override Task UnloadTabModeAsync()
        {
            if (IsLoaded != false)
            {
                WasPlaying = IsPlaying;
                IsLoaded = false;
            }
            if (IsPlaying)
            {
                PauseSequenceCommand.ExecuteIfCan();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// ParentTabViewModel is required because starting depends on the parent's cells.
        /// </summary>
        protected virtual bool CanExecuteStartSequenceCommand()
        {
            return IsPlaying == false 
                   && IsEditMode == false 
                   && ParentTabViewModel != null
                   && DataSourcesToSequence.Count > 0;
        }

        private void ExecuteStartSequenceCommand()
        {
            StartSequence();
        }

        /// <summary>
        /// The count is recorded before starting, so OnTabReloaded can compare against the layout
        /// the sequence began with.
        /// </summary>
        protected virtual void StartSequence()
        {
            _lastKnownCellCount = CellCount;
            CellSequencer.StartSequence();
        }

        private bool CanExecutePauseSequenceCommand()
        {
            return IsPlaying;
        }

        private void ExecutePauseSequenceCommand()
        {
            PauseSequence();
        }

        /// <summary>
        /// Start availability is refreshed right away; the IsPlaying setter refreshes it again once
        /// the sequencer changes the play state.
        /// </summary>
        private void PauseSequence()
        {
            CellSequencer.PauseSequence();
            StartSequenceCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs only when a persisted model exists. Dirty state is rechecked on each change. When
        /// the working model is a separate instance, whitelisted properties are copied across at
        /// once. An IList value is rebuilt through its type's constructor that takes the list, so
        /// the two models do not share one list; a type without such a constructor makes Activator
        /// throw.
        /// </summary>
        protected override void OnTabModePropertyChanged(string propertyName)
        {
            if (PersistedSequenceTabMode != null)
            {
                CheckIsDirty();

                if (PersistedSequenceTabMode != SequenceTabMode
                    && AutoPersistProperties.TryGetValue(propertyName, out PropertyInfo value))
                {
                    var propertyValue = value.GetValue(SequenceTabMode);
                    if (propertyValue is IList)
                    {
                        propertyValue = Activator.CreateInstance(propertyValue.GetType(), propertyValue);
                    }

                    value.SetValue(PersistedSequenceTabMode, propertyValue);
                }
            }
        }

        protected virtual Dictionary<string, PropertyInfo> AutoPersistProperties => SEQUENCE_AUTO_PERSIST_PROPERTIES;

        /// <summary>
        /// A source assigned to a cell is added to the sequence list instead, if edit mode can be
        /// reached, and the side panel is opened. The method returns true whether or not anything
        /// was added.
        /// </summary>
        internal override bool HandleDataSource(CellViewModelBase cell, ISerDataSource serDataSource)
        {
            if (HandleAutoEditMode())
            {
                IxmeriaDataSourceModel d = new IxmeriaDataSourceModel(serDataSource);
                if (CanAddDataSource(serDataSource))
                {
                    SequenceTabMode.DataSources.Add(d);
                }

                if (!SequenceTabMode.IsSidePanelExpanded)
                {
                    SequenceTabMode.IsSidePanelExpanded = true;
                }
            }

            return true;
        }

        public DataSourceModel SelectedItem
        {
            get => _selectedItem;
            set => Set(ref _selectedItem, value);
        }

        public DataSourceModel LastDataSourceStreamed
        {
            get => _lastDataSourceStreamed;
            set => Set(ref _lastDataSourceStreamed, value);
        }

        /// <summary>
        /// Virtual so a derived mode can sequence a different view of the sources; start, prev and
        /// next all test its Count.
        /// </summary>
        public virtual IReadOnlyList<DataSourceModel> DataSourcesToSequence => SequenceTabMode.DataSources;

        /// <summary>
        /// Zero when the parent, its layout or its cell list is missing.
        /// </summary>
        public int CellCount => ParentTabViewModel?.CurrentLayout?.Cells?.Count ?? 0;

        public ICellSequencer CellSequencer => _cellSequencer;

        /// <summary>
        /// Maximizing a cell pauses a playing sequence; IsPlaying is checked first, so the pause
        /// command's own check is already met.
        /// </summary>
        private void ReceiveCellMaximizedChangeMessage(CellMaximizedChangeMessage message)
        {
            if (IsPlaying && message.IsMaximized)
            {
                PauseSequenceCommand.Execute(null);
            }
        }

        /// <summary>
        /// Unregister(this) drops every message registration of this instance before the sequencer
        /// is disposed.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            Messenger.Default.Unregister(this);
            CellSequencer.Dispose();
        }

        /// <summary>
        /// Disallowed actions return false before any pause. Other actions pause a playing sequence
        /// unless they are in NonAutoPauseActions. A disconnect on a video cell also calls
        /// OnCellClosedByUser.
        /// </summary>
        internal override bool OnPerformingUserPlaybackAction(CellViewModelBase cell, UserPlaybackAction action)
        {
            if (DISALLOWED_USER_ACTIONS.Contains(action)) return false;

            if (IsPlaying && !NonAutoPauseActions.Contains(action))
            {
                Log.Info($"Pausing sequence because the action {action} was invoked.");
                PauseSequence();
            }

            if (action == UserPlaybackAction.DisconnectingCell && cell is VideoCellViewModelBase videoCell)
            {
                OnCellClosedByUser(videoCell);
            }

            return true;
        }

        protected virtual void OnCellClosedByUser(VideoCellViewModelBase videoCell)
        {
        }

        /// <summary>
        /// A dirty parent wins. Otherwise the mode is dirty when there is no persisted model or it
        /// is not equivalent to the working one. The result is written to the parent's IsDirty, so
        /// this can also clear the flag.
        /// </summary>
        public bool CheckIsDirty()
        {
            var dirty = ParentTabViewModel.CheckIsDirty();

            if (dirty == false)
            {
                dirty = PersistedSequenceTabMode == null || !PersistedSequenceTabMode.IsEquivalentTo(SequenceTabMode);
            }

            ParentTabViewModel.IsDirty = dirty;

            return dirty;
        }

        /// <summary>
        /// Stops synced playback across the tab before sequencing starts; the stop is not awaited.
        /// </summary>
        public void OnSequenceStarting()
        {
            ParentTabViewModel?.StopSyncPlaybackAll().RunAsync();
        }

        /// <summary>
        /// The matching cells are copied to an array under the lock, and closing happens after
        /// release, outside the lock. A failure on one cell is logged and the loop moves on to the
        /// rest.
        /// </summary>
        public async Task CloseCell(DataSourceModel dataSource)
        {
            VideoCellViewModelBase[] cells;

            lock (_cellLock)
            {
                cells = ParentTabViewModel.CellViewModels.OfType<VideoCellViewModelBase>()
                    .Where(c => c.DataSource?.ID == dataSource.DataSourceID).ToArray();
            }

            foreach (var videoCell in cells)
            {
                try
                {
                    await ParentTabViewModel.CloseCell(videoCell);
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }
        }
        /// <summary>
        /// Returns false when the source or cell is missing, when a video cell is still loading, or
        /// when loading throws. A video cell is reloaded in place. Any other cell, such as an empty
        /// one, is loaded through the parent on its dispatcher with autoplay forced on. "await
        /// await" first gets the Task that LoadVideo returns from the dispatcher, then waits for
        /// that load to finish.
        /// </summary>
        public async Task<bool> LoadCellAsync(int layoutCellIndex, DataSourceModel dataSource, bool selectCell = false)
        {
            CellViewModelBase cell = null;

            lock (_cellLock)
            {
                cell = ParentTabViewModel.GetCellByIndex(layoutCellIndex);
            }

            // It is possible that the dataSource has gone missing, or the cell removed. In this case, don't bother
            // loading a video.
            if (dataSource == null || cell == null)
            {
                Log.Warn("unable to load next video in sequence");
                return false;
            }

            if (cell is VideoCellViewModel videoCell)
            {
                if (!videoCell.IsLoaded && !videoCell.IsCancelled && videoCell.HasVideo)
                {
                    Log.Warn("Could not reload cell in sequence. Cell has not finished loading.");
                    return false;
                }

                try
                {
                    await ReloadCellWithNewDataSource(videoCell, dataSource);
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                    return false;
                }
            }
            else
            {
                try
                {
                    await await ParentTabViewModel.Dispatcher.InvokeAsync(() =>
                    {
                        Log.Debug($"Trying to load cell at index {layoutCellIndex} in tab {ParentTabViewModel.TabDefinition.Name}");
                        return ParentTabViewModel.LoadVideo(
                            cell,
                            dataSource.DataSourceID,
                            false,
                            false,
                            null,
                            
                            true, // In a sequence, the video should start playing by default, regardless of any user preference
                            VideoRotation.Rotate0,
                            selectCell,
                            StorageSource.Recording);
                    });
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null DataSourceID throws here; LoadCellAsync catches the exception and returns false.
        /// </summary>
        private async Task ReloadCellWithNewDataSource(VideoCellViewModelBase viewModel, DataSourceModel dataSourceModel)
        {
            if (dataSourceModel.DataSourceID == null) throw new ArgumentNullException(nameof(dataSourceModel.DataSourceID));

            await await viewModel.Dispatcher.InvokeAsync(() => ReloadCellWithNewDataSourceCore(viewModel, dataSourceModel));
        }

        /// <summary>
        /// The cell's video info is reset to the new source inside the reload callback. If the
        /// reload reports false, the overlay refresh and GoLive are skipped. A cell that is already
        /// live is not sent live again.
        /// </summary>
        private async Task ReloadCellWithNewDataSourceCore(VideoCellViewModelBase viewModel, DataSourceModel dataSourceModel)
        {
            if (await viewModel.ReloadCellContentAsync(() =>
            {
                viewModel.CellInfo.ResetVideoInfo(dataSourceModel.DataSourceID);
                return Task.CompletedTask;

            }, unloadAll: false) == false)
            {
                return;
            }

            viewModel.Element?.Overlay.OnUpdateRequested(this);
            if (viewModel.IsLive) return;
            await viewModel.PlaybackManager.GoLive();
        }

        /// <summary>
        /// Searches from startIndex to the end, then wraps to the start. With 4 cells, start 2 and
        /// only cell 1 empty, it checks 2, 3, 0 and 1 and returns 1. A start past the end is
        /// clamped to the last cell. Null means no cells, no empty cell, or an exception during the
        /// scan, which is logged.
        /// </summary>
        public int? GetNextEmptyCellIndex(int startIndex)
        {
            IReadOnlyList<CellViewModelBase> cells;

            lock (_cellLock)
            {
                try
                {
                    cells = ParentTabViewModel.CellViewModels;
                    if (cells.Count <= 0) return null;

                    if (startIndex > cells.Count - 1) startIndex = cells.Count - 1;

                    for (int i = startIndex; i <= cells.Count - 1; i++)
                    {
                        if (cells[i] is EmptyCellViewModel) return i;
                    }

                    if (startIndex > 0)
                    {
                        for (int i = 0; i <= startIndex - 1; i++)
                        {
                            if (cells[i] is EmptyCellViewModel) return i;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the layout index of the first cell showing the source, compared by ordinal
        /// string equality on the ID, or null when none does.
        /// </summary>
        public int? IsDataSourceStreaming(DataSourceModel dataSource)
        {
            lock (_cellLock)
            {
                return (int?)ParentTabViewModel.CellViewModels.FirstOrDefault(cell => string.Equals((cell as VideoCellViewModelBase)?.DataSource?.ID, dataSource.DataSourceID))?.CellDefinition.Index;
            }
        }

        /// <summary>
        /// The sequencer is told only when the cell count differs from the count last recorded, and
        /// the new count is stored first.
        /// </summary>
        internal override void OnTabReloaded()
        {
            base.OnTabReloaded();

            if (_lastKnownCellCount != CellCount)
            {
                _lastKnownCellCount = CellCount;
                _cellSequencer.OnCellCountChanged();
            }
        }

        /// <summary>
        /// Null when the index has no cell, the cell is not a video cell, or it has no source.
        /// </summary>
        public string GetDataSourceIdByCellIndex(int cellIndex)
        {
            lock (_cellLock)
            {
                return (ParentTabViewModel.GetCellByIndex(cellIndex) as VideoCellViewModelBase)?.DataSource?.ID;
            }
        }

        /// <summary>
        /// An index with no cell is a no-op; the close itself is awaited outside the lock.
        /// </summary>
        public async Task CloseCell(int cellIndex)
        {
            CellViewModelBase cell = null;

            lock (_cellLock)
            {
                cell = ParentTabViewModel.GetCellByIndex(cellIndex);
            }

            if (cell != null)
            {
                await ParentTabViewModel.CloseCell(cell);
            }
        }

        public virtual void RemoveDataSourceFromSequence(DataSourceModel dataSource)
        {
        }

        public override bool RestoreCellsOnLoad => false;
    }
}
