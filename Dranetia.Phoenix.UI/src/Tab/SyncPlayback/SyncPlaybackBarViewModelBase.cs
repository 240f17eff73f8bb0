/*
 * Backs a tab's sync playback bar. It lists the tab's cells for a selection popup and lets the
 * user choose which cells join one synchronized playback group, limited to MaxStreams. Joins,
 * leaves and exit go through the ISyncPlaybackManager taken from the current tab. Handlers on the
 * MVVM Light default messenger react to join, leave and data-source update messages keyed by the
 * token passed to Initialize, and to cell swap messages keyed by the manager itself. After group
 * changes it builds a new SyncDataSourceViewModel from the group and the manager's range, and
 * ZoomToFit reads that range. Initialize must run once the manager is set, or the range-change
 * handler is never attached.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
	/// <summary>
	/// The sync-all, sync-selected and exit handlers are virtual, so a derived class can replace
	/// them while keeping the shared join and leave helpers below.
	/// </summary>
	public class SyncPlaybackBarViewModelBase : SeViewModelBase
	{

		/// <summary>
		/// Cells starts as an empty list, so the count properties and can-execute checks work
		/// before the popup first opens. Sync-all and sync-selected get can-execute predicates that
		/// read Cells and the current group.
		/// </summary>
		public SyncPlaybackBarViewModelBase(IPlaybackManagerFactory playbackManagerFactory, IBookmarkManager bookmarkManager, IClipManager clipManager, IDispatcher dispatcher,
			Dranetia.Phoenix.Shared.Util.ISecurityManager securityManager, JumpToPopupViewModel jumpToPopupModel)
		{
			_playbackManagerFactory = playbackManagerFactory;
			_bookmarkManager = bookmarkManager;
			_clipManager = clipManager;
			_dispatcher = dispatcher;
			_securityManager = securityManager;
			_cells = new List<SyncCellInfo>();

			// The VCR controls get their PlaybackManager later, from the SyncPlaybackManager
			// setter.
			VcrControlsViewModel = new SyncVcrControlsViewModel(jumpToPopupModel);
			ExitSyncPlaybackCommand = new AsyncDelegateCommand(ExecuteExitSyncPlaybackCommand);
			SyncPopupOpenedCommand = new RelayCommand<EventArgs>(ExecuteSyncPopupOpenedCommand);
			CellClickedCommand = new RelayCommand<SyncCellInfo>(ExecuteCellClickedCommand);
			SyncAllCommand = new AsyncDelegateCommand(ExecuteSyncAllCommand, CanExecuteSyncAllCommand);
			SyncSelectedCommand = new AsyncDelegateCommand(ExecuteSyncSelectedCommand, CanExecuteSyncSelectedCommand);
            ToggleMultiTabSyncPlaybackGroupCommand = new RelayCommand(ExecuteToggleMultiTabSyncPlaybackGroupCommand);
		}

        public IAsyncCommand ExitSyncPlaybackCommand { get; private set; }

		public RelayCommand<EventArgs> SyncPopupOpenedCommand { get; private set; }

		public RelayCommand<SyncCellInfo> CellClickedCommand { get; private set; }

		public IAsyncCommand SyncAllCommand { get; private set; }

		public IAsyncCommand SyncSelectedCommand { get; private set; }

		public RelayCommand ToggleMultiTabSyncPlaybackGroupCommand { get; internal set; }

		public bool IncreaseSizeOfThumb
		{
			get { return _increaseSizeOfThumb; }
			set { Set(ref _increaseSizeOfThumb, value); }
		}

		public bool PlaybackPermission
		{
			// Read live on each get; nothing here raises a change notification for it.
			get { return _securityManager.SerSystem.HasPlaybackPermission; }
		}

		public TabViewModel CurrentTabViewModel
		{
			get { return _currentTabViewModel; }
			set
			{
				_currentTabViewModel = value;
				// A null tab gives a null manager. Through the SyncPlaybackManager setter, that
				// clears the VCR controls' manager and drops the swap registration.
				SyncPlaybackManager = _currentTabViewModel?.CurrentSyncPlaybackManager;
				// Swap messages are tied to the previous manager's token, so they are registered
				// again against the current manager's token.
				Messenger.Default.Unregister<SyncPlaybackCellSwapMessage>(this);
				if (_syncPlaybackManager != null)
					Messenger.Default.Register<SyncPlaybackCellSwapMessage>(this, _syncPlaybackManager, SyncPlaybackCellSwapMessageReceived);
                NotifyPropertyChanged(nameof(CurrentTabViewModel));
                NotifyPropertyChanged(nameof(SyncPlaybackManager));
            }
		}

		public VcrControlsViewModelBase VcrControlsViewModel
		{
			get { return _vcrControlsViewModel; }
			private set
			{
				if (_vcrControlsViewModel != value)
				{
					_vcrControlsViewModel?.Cleanup();
					_vcrControlsViewModel = value;
					NotifyPropertyChanged(nameof(VcrControlsViewModel));
				}
			}
		}

		/// <summary>
		/// Both selection counts are computed from this list, so replacing it raises notifications
		/// for them too.
		/// </summary>
		public List<SyncCellInfo> Cells
		{
			get { return _cells; }
			private set
			{
				_cells = value;
                NotifyPropertyChanged(nameof(Cells));
                NotifyPropertyChanged(nameof(SelectedCellCount));
                NotifyPropertyChanged(nameof(SelectedHiddenCellCount));
            }
		}

		public ISyncPlaybackManager SyncPlaybackManager
		{
			get { return _syncPlaybackManager; }
			set
			{
				if (Set(ref _syncPlaybackManager, value))
				{
					Messenger.Default.Unregister<SyncPlaybackCellSwapMessage>(this);
					VcrControlsViewModel.PlaybackManager = _syncPlaybackManager;

					if (_syncPlaybackManager != null)
					{
						Task.Run(async () =>
						{
							HasExportPermission = await _securityManager.Repository.HasAddExportPermission();
                        });

						Messenger.Default.Register<SyncPlaybackCellSwapMessage>(this, _syncPlaybackManager, SyncPlaybackCellSwapMessageReceived);
					}
				}
			}
		}

		/// <summary>
		/// Counts group members that have no entry in Cells, i.e. members the popup does not show.
		/// Example: the group holds A, B and C and Cells holds A and B, which gives 1. Before the
		/// popup has opened, Cells is empty and every member counts. With no manager the result is
		/// 0.
		/// </summary>
		public int SelectedHiddenCellCount
		{
			get
			{
				var selected = 0;

				if (SyncPlaybackManager != null)
				{
					foreach (var syncPlaybackGroupItem in SyncPlaybackManager.SyncPlaybackGroup)
					{
						var cellViewModel = Cells.FirstOrDefault(c => c.CellData == syncPlaybackGroupItem);

						if (cellViewModel == null)
						{
							selected++;
						}
					}
				}

				return selected;
			}
		}

		/// <summary>
		/// Counts only the cells listed in the popup; hidden members come from
		/// SelectedHiddenCellCount.
		/// </summary>
		public int SelectedCellCount
		{
			get { return Cells.Count(c => c.IsSelected); }
		}

		/// <summary>
		/// The cap used by cell clicks, sync-all, sync-selected and JoinSyncPlaybackGroup.
		/// </summary>
		public int MaxStreams
		{
			get { return global::Dranetia.Phoenix.UI.Playback.Managers.SyncPlaybackManager.MAX_STREAMS; }
		}

		/// <summary>
		/// Recomputed only when the popup opens, not on each selection change.
		/// </summary>
		public bool IsSyncAllAllowed
		{
			get { return _syncAllAllowed; }
			set
			{
				_syncAllAllowed = value;
				NotifyPropertyChanged(nameof(IsSyncAllAllowed));
			}
		}

		/// <summary>
		/// The getter builds the model lazily on first read while IsCleanedUp is false. Once
		/// cleaned up, it returns whatever is stored, which may be null. The setter cleans up the
		/// previous model before replacing it. Assigning the same instance does nothing.
		/// </summary>
		public SyncDataSourceViewModel DataSourceViewModel
		{
			get
			{
				if (_dataSourceViewModel == null && !IsCleanedUp)
				{
					var dataSourceViewModel = CreateDataSourceModel();

					if (dataSourceViewModel != null)
					{
						DataSourceViewModel = dataSourceViewModel;
					}
				}

				return _dataSourceViewModel;
			}
			set
			{
				if (_dataSourceViewModel != value)
				{
					_dataSourceViewModel?.Cleanup();
					_dataSourceViewModel = value;
					NotifyPropertyChanged(nameof(DataSourceViewModel));
				}
			}
		}

		public bool HasExportPermission
		{
			get => _hasExportPermission;
			// Written from a Task.Run in the SyncPlaybackManager setter, so this change
			// notification can be raised on a thread-pool thread.
			set => Set(ref _hasExportPermission, value);
		}

		public double Zoom
		{
			get { return _zoom; }
			set
			{
				if (_zoom != value)
				{
					_zoom = value;
					NotifyPropertyChanged(nameof(Zoom));
				}
			}
		}

		/// <summary>
		/// Assigning null to the VCR controls and the data source goes through their setters, which
		/// run Cleanup on the old instances.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			Messenger.Default.Unregister(this);

			if (SyncPlaybackManager != null)
			{
				SyncPlaybackManager.DateTimeRangeChangedEvent -= SyncPlaybackManager_DateRangeChanged;
			}

			if (VcrControlsViewModel != null)
			{
				VcrControlsViewModel = null;
			}

			if (DataSourceViewModel != null)
			{
				DataSourceViewModel = null;
			}
		}

		public void AdjustTimelineZoom(double timelineWidth)
		{

			Zoom = ZoomToFit(timelineWidth);
		}

		/// <summary>
		/// The result is timeline pixels per hour of the clip range. Example: a width of 1200 over
		/// a 24-hour range gives 50, and over 30 minutes gives 2400. An empty or reversed range
		/// keeps the default 50.
		/// </summary>
		internal double ZoomToFit(double timelineWidth)
		{
			double zoom = 50;
			var start = DataSourceViewModel.ClipRange.Start;
			var end = DataSourceViewModel.ClipRange.End;

			if (start < end)
			{
				// Fractional hours are kept: a 90-minute range gives 1.5. A range shorter than one
				// hour gives a value below 1, and the clamp below bounds the resulting zoom.
				var totalDataRangeInHours = (end - start).TotalHours;
				zoom = timelineWidth / totalDataRangeInHours;
                // Timeline Zoom less than 1 will produce distorted Render
                zoom = Math.Max(zoom, 1);
				// Upper bound: a width of 1200 over a 6-minute range (0.1 h) would give 12000,
				// which becomes 10000. A width of 300 over 1000 hours gives 0.3, which the line
				// above raises to 1.
				zoom = Math.Min(zoom, 10000);
			}

			return zoom;
		}

		/// <summary>
		/// The stored token keys both the incoming join, leave and update registrations and the
		/// outgoing ClosePopupMessage sends. A repeated call logs a warning but still runs in full.
		/// Unregistering before registering keeps each handler registered once.
		/// </summary>
		internal void Initialize(object messageToken, bool isInvestigationTab)
		{
			_messageToken = messageToken;

			if (_isInitialized)
			{
				Log.Warn("Initialize called more than once!");
			}

			_isInitialized = true;
			NotifyPropertyChanged(nameof(SyncPlaybackManager));

			Messenger.Default.Unregister<JoinSyncPlaybackGroupMessage>(this);
			Messenger.Default.Unregister<LeaveSyncPlaybackGroupMessage>(this);
			Messenger.Default.Unregister<UpdateSyncPlaybackDataSourceModelMessage>(this);
			Messenger.Default.Register<JoinSyncPlaybackGroupMessage>(this, _messageToken, OnJoinSyncPlaybackGroupMessageReceived);
			Messenger.Default.Register<LeaveSyncPlaybackGroupMessage>(this, _messageToken, OnLeaveSyncPlaybackGroupMessageReceived);
			Messenger.Default.Register<UpdateSyncPlaybackDataSourceModelMessage>(this, _messageToken, UpdateSyncPlaybackDataSourceModelMessageReceived);

			// Investigation tabs skip the range subscription and the immediate data-source build.
			// Their model comes later, from the lazy getter or from messages.
			if (!isInvestigationTab)
			{
				if (SyncPlaybackManager != null)
				{
					// Removing before adding keeps exactly one subscription across repeated calls.
					SyncPlaybackManager.DateTimeRangeChangedEvent -= SyncPlaybackManager_DateRangeChanged;
					SyncPlaybackManager.DateTimeRangeChangedEvent += SyncPlaybackManager_DateRangeChanged;

					DataSourceViewModel = CreateDataSourceModel();
					DataSourceViewModel.SetClipRange(SyncPlaybackManager.Range);
				}
				else
				{
					Log.Warn("Null SyncPlaybackManager!");
				}
			}
		}

		protected void SyncPlaybackCellSwapMessageReceived(SyncPlaybackCellSwapMessage msg)
		{
			Log.Debug("SyncPlaybackCellSwapMessageReceived");

			// The rebuild goes through the 500 ms ActionDelayer, which is created with
			// triggerInitialAction set to false, rather than running inline.
			_setDataSourceModelDelayer.Execute(() =>
			{
				DataSourceViewModel = CreateDataSourceModel();
			});
		}

		/// <summary>
		/// Pairs tab cells, ordered by definition index, with layout cells by position. i advances
		/// only when an entry is built, so a failed cell doesn't shift the next pairing. Failures
		/// are logged at debug level and that cell is left out of the list.
		/// </summary>
		private void ExecuteSyncPopupOpenedCommand(EventArgs e)
		{
			var tab = CurrentTabViewModel;

			if (tab == null)
			{
				return;
			}

			var grid = tab.CurrentLayout;
			var cells = new List<SyncCellInfo>();
			var i = 0;

			foreach (var cell in tab.CellViewModels.OrderBy(cell => cell.CellDefinition.Index))
			{
				try
				{
					var syncCell = new SyncCellInfo
					{
						CellDefinition = grid.Cells[i],
						CellData = cell as ICanDoPlayback,
					};

					// Selection is pre-filled from group membership only while sync mode is on.
					// Otherwise every cell starts unselected.
					if (SyncPlaybackManager.IsSyncModeEnabled && syncCell.IsSelectable)
					{
						syncCell.IsSelected = SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(syncCell.CellData);
					}

					cells.Add(syncCell);
					i++;
				}
				catch (Exception exception)
				{
					Log.DebugException(exception);
				}
			}

			Cells = cells;
			IsSyncAllAllowed = CanExecuteSyncAllCommand();
		}

		/// <summary>
		/// Toggles selection on selectable cells. A cell that can't be selected but is marked
		/// selected can only be cleared. Selecting is refused when the visible selected cells plus
		/// hidden members already reach MaxStreams. Example: with a cap of 4, 3 selected plus 1
		/// hidden is denied. The denial message uses the cell as its token.
		/// </summary>
		private void ExecuteCellClickedCommand(SyncCellInfo cellInfo)
		{
			if (cellInfo.IsSelectable)
			{
				var value = !cellInfo.IsSelected;

				if (value && SelectedCellCount + SelectedHiddenCellCount >= MaxStreams)
				{
					Messenger.Default.Send(new SyncPlaybackDeniedMessage(), cellInfo);
				}
				else
				{
					cellInfo.IsSelected = value;
					NotifyPropertyChanged(nameof(SelectedCellCount));
				}
			}
			else if (cellInfo.IsSelected)
			{
				cellInfo.IsSelected = false;
				NotifyPropertyChanged(nameof(SelectedCellCount));
			}
		}

		/// <summary>
		/// Needs at least one selectable cell, and all selectable cells plus hidden members must
		/// fit within MaxStreams. Selectable cells already in the group are not hidden, so nothing
		/// is counted twice.
		/// </summary>
		private bool CanExecuteSyncAllCommand()
		{
			var selectableCells = this.Cells.Count(c => c.IsSelectable);
			return selectableCells > 0 && selectableCells + SelectedHiddenCellCount <= MaxStreams;
		}

		/// <summary>
		/// The tab can veto the action. Every selectable cell joins, selected or not. The join task
		/// is returned for the command to await, while the notification, data-source rebuild, popup
		/// close and SyncPlaybackChangeMessage(true) go out right after the join starts.
		/// </summary>
		protected virtual Task ExecuteSyncAllCommand()
		{
			if (!CurrentTabViewModel.OnPerformingUserPlaybackAction(null, UserPlaybackAction.JoiningSyncPlayback))
			{
				return Task.FromResult(false);
			}

			IList<ICanDoPlayback> viewModels = new List<ICanDoPlayback>();

			foreach (var cell in Cells.Where(c => c.IsSelectable))
			{
				viewModels.Add(cell.CellData);
			}

			var task = AddToSyncPlaybackGroup(viewModels);

			_currentTabViewModel.ProcessSendCollabTabNotification(false);

			DataSourceViewModel = CreateDataSourceModel();

			Messenger.Default.Send(new ClosePopupMessage(), _messageToken);
			Messenger.Default.Send(new SyncPlaybackChangeMessage(true));

			return task;
		}

		/// <summary>
		/// Only visible selected cells are checked against the cap; hidden members aren't counted
		/// here.
		/// </summary>
		private bool CanExecuteSyncSelectedCommand()
		{
			return SelectedCellCount > 0 && SelectedCellCount <= MaxStreams;
		}

		/// <summary>
		/// Makes the group match the selection while keeping it within MaxStreams and never empty.
		/// An addition is queued while the group is full, and a removal is queued while it is the
		/// last member. Each addition that goes through releases one queued removal, and each
		/// removal releases one queued addition. Anything still queued is flushed after the loop,
		/// removals first. Example: the group is {A}, and the user deselects A and then selects B.
		/// A is queued, B joins, and A is then removed.
		/// </summary>
		protected virtual async Task ExecuteSyncSelectedCommand()
		{
			if (!CurrentTabViewModel.OnPerformingUserPlaybackAction(null, UserPlaybackAction.JoiningSyncPlayback))
			{
				return;
			}

			var addToSyncWaitingQueue = new Queue<ICanDoPlayback>();
			var removeFromSyncWaitingQueue = new Queue<ICanDoPlayback>();
			var addRemoveTasks = new List<Task>();

			foreach (var cell in Cells.Where(c => c.IsSelectable))
			{
				if (cell.IsSelected)
				{
					if (!SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(cell.CellData))
					{
						if (SyncPlaybackManager.SyncPlaybackGroup.Count() == MaxStreams)
						{
							addToSyncWaitingQueue.Enqueue(cell.CellData);
						}
						else
						{
							addRemoveTasks.Add(AddToSyncPlaybackGroup(cell.CellData));

							if (removeFromSyncWaitingQueue.Count() > 0)
							{
								addRemoveTasks.Add(RemoveFromSyncPlaybackGroup(removeFromSyncWaitingQueue.Dequeue()));
							}
						}
					}
				}
				else
				{
					if (SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(cell.CellData))
					{
						if (SyncPlaybackManager.SyncPlaybackGroup.Count() == 1)
						{
							removeFromSyncWaitingQueue.Enqueue(cell.CellData);
						}
						else
						{
							// Removals in the loop are awaited, so the next group-count check
							// already reflects them. Additions are only started.
							await RemoveFromSyncPlaybackGroup(cell.CellData);

							if (addToSyncWaitingQueue.Count() > 0)
							{
								addRemoveTasks.Add(AddToSyncPlaybackGroup(addToSyncWaitingQueue.Dequeue()));
							}
						}
					}
				}
			}

			DataSourceViewModel = CreateDataSourceModel();

			while (removeFromSyncWaitingQueue.Count > 0)
			{
				addRemoveTasks.Add(RemoveFromSyncPlaybackGroup(removeFromSyncWaitingQueue.Dequeue()));
			}

			while (addToSyncWaitingQueue.Count > 0)
			{
				addRemoveTasks.Add(AddToSyncPlaybackGroup(addToSyncWaitingQueue.Dequeue()));
			}

			_currentTabViewModel.ProcessSendCollabTabNotification(false);
			Messenger.Default.Send(new ClosePopupMessage(), _messageToken);
		}

		/// <summary>
		/// Returns a completed task for null or for a cell already in the group. Otherwise it backs
		/// up the cell's single playback state before joining, which RemoveFromSyncPlaybackGroup
		/// later restores.
		/// </summary>
		private Task AddToSyncPlaybackGroup(ICanDoPlayback viewModel)
		{
			if (viewModel == null)
			{
				return Task.FromResult(false);
			}

			if (SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(viewModel))
			{
				return Task.FromResult(false);
			}

			viewModel.BackupSinglePlaybackState();
			return SyncPlaybackManager.JoinSyncPlaybackGroup(viewModel);
		}

		/// <summary>
		/// Only cells not yet in the group get a backup. The whole list, existing members included,
		/// goes to the manager.
		/// </summary>
		private Task AddToSyncPlaybackGroup(IList<ICanDoPlayback> viewModels)
		{
			if (viewModels == null)
			{
				return Task.FromResult(false);
			}

			foreach (var viewModel in viewModels)
			{
				if (!SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(viewModel))
				{
					viewModel.BackupSinglePlaybackState();
				}
			}

			return SyncPlaybackManager.JoinSyncPlaybackGroup(viewModels);
		}

		/// <summary>
		/// Does nothing for null or a non-member. Otherwise it leaves the group, rebuilds the data
		/// source, waits for the single playback state to be restored, and only then runs the
		/// callback.
		/// </summary>
		private async Task RemoveFromSyncPlaybackGroup(ICanDoPlayback viewModel, Action callback = null, bool backupSyncPlaybackState = true)
		{
			if (viewModel == null)
			{
				return;
			}

			// checking if this member is still in SyncGroup
			if (!SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(viewModel))
			{
				return;
			}

			SyncPlaybackManager.LeaveSyncPlaybackGroup(viewModel, true, backupSyncPlaybackState);
			DataSourceViewModel = CreateDataSourceModel();

			await viewModel.RestoreSinglePlaybackState();

			callback?.Invoke();
		}

		private void OnJoinSyncPlaybackGroupMessageReceived(JoinSyncPlaybackGroupMessage msg)
		{
			// Fire-and-forget: the handler returns before the join completes.
			JoinSyncPlaybackGroup(msg.VideoCellViewModel, msg.Callback).RunAsync();
		}

		/// <summary>
		/// The callback gets true whenever the group had room below MaxStreams, including when
		/// AddToSyncPlaybackGroup returned early because the cell was already a member. When the
		/// group is full, nothing changes and the callback gets false.
		/// </summary>
		public async Task JoinSyncPlaybackGroup(ICanDoPlayback cell, Action<bool> callback = null)
		{
			var joinSucceeded = false;

			if (SyncPlaybackManager.SyncPlaybackGroup.Count < MaxStreams)
			{
				await AddToSyncPlaybackGroup(cell);
				DataSourceViewModel = CreateDataSourceModel();
				joinSucceeded = true;
				_currentTabViewModel.ProcessSendCollabTabNotification(false);
			}

			if (callback != null)
			{
				callback(joinSucceeded);
			}
		}

		private void OnLeaveSyncPlaybackGroupMessageReceived(LeaveSyncPlaybackGroupMessage msg)
		{
			// Fire-and-forget; the message's callback runs only after the restore inside
			// RemoveFromSyncPlaybackGroup.
			RemoveFromSyncPlaybackGroup(msg.VideoCellViewModel, msg.Callback, msg.BackupSyncplaybackState).RunAsync();
		}

		private void UpdateSyncPlaybackDataSourceModelMessageReceived(UpdateSyncPlaybackDataSourceModelMessage obj)
		{
			DataSourceViewModel = CreateDataSourceModel();
		}

		/// <summary>
		/// Multi-tab mode is turned off before the tab's veto check, so it stays off even when the
		/// exit is refused.
		/// </summary>
		protected virtual async Task ExecuteExitSyncPlaybackCommand()
		{
			if (_syncPlaybackManager != null)
			{
				_syncPlaybackManager.IsMultiTabSyncModeEnabled = false;
			}

			if (!CurrentTabViewModel.OnPerformingUserPlaybackAction(null, UserPlaybackAction.LeavingSyncPlayback))
			{
				return;
			}

			// The group is copied before StopSyncPlayback, so the loop below doesn't depend on
			// what stopping does to the group. Only VideoCellViewModelBase members are restored.
			var copyOfSyncPlaybackGroup = SyncPlaybackManager.SyncPlaybackGroup.OfType<VideoCellViewModelBase>().ToList();

			SyncPlaybackManager.StopSyncPlayback();

			var tasks = new List<Task>();

			foreach (var viewModel in copyOfSyncPlaybackGroup)
			{
				tasks.Add(viewModel.RestoreSinglePlaybackStateAfterLeavingSyncGroup());

				if (viewModel.PlaybackManager != null)
				{
					viewModel.PlaybackManager.IsInControl = true;
				}
			}

			_currentTabViewModel.ProcessSendCollabTabNotification(false);
			Messenger.Default.Send(new SyncPlaybackChangeMessage(false));

			// need to wait for playback restored 
			await Task.WhenAll(tasks);

			// The overlay and video refreshes run on the dispatcher after every restore has
			// finished. The popup closes last.
			await _dispatcher.InvokeAsync(() =>
			{
				foreach (var viewModel in copyOfSyncPlaybackGroup)
				{
					viewModel.Element?.Overlay.OnUpdateRequested(this);
					viewModel.Element?.Video.OnUpdateRequested(this);
				}
			});

			Messenger.Default.Send(new ClosePopupMessage(), _messageToken);
		}

		private void ExecuteToggleMultiTabSyncPlaybackGroupCommand()
        {
			if (_syncPlaybackManager != null)
			{
				// With no manager, the toggle does nothing.
				_syncPlaybackManager.IsMultiTabSyncModeEnabled = !_syncPlaybackManager.IsMultiTabSyncModeEnabled;
			}
		}

		private void SyncPlaybackManager_DateRangeChanged(Common.Extensions.DateTimeRange range)
		{
			// Keeps the current model and only moves its clip range.
			DataSourceViewModel?.SetClipRange(range, false);
		}

		/// <summary>
		/// Always returns a new instance, so each assignment through the DataSourceViewModel setter
		/// cleans up the old one. With no manager, the model is empty and spans the last 24 hours
		/// in UTC, ending now.
		/// </summary>
		private SyncDataSourceViewModel CreateDataSourceModel()
		{
			if (_syncPlaybackManager == null)
			{
				var emptyDataSourceVm = new SyncDataSourceViewModel(new List<ICanDoPlayback>(), _bookmarkManager, _clipManager, _dispatcher);

				var utcNow = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
				emptyDataSourceVm.SetClipRange(new DateTimeRange(utcNow.AddHours(-24), utcNow));

				return emptyDataSourceVm;
			}

			var dataSourceViewModel = new SyncDataSourceViewModel(SyncPlaybackManager.SyncPlaybackGroup, _bookmarkManager, _clipManager, _dispatcher);

			if (dataSourceViewModel is not null && SyncPlaybackManager is not null)
			{
				dataSourceViewModel.SetClipRange(SyncPlaybackManager.Range);
			}

			return dataSourceViewModel;
		}

		/// <summary>
		/// Used only by SyncPlaybackCellSwapMessageReceived.
		/// </summary>
		private readonly ActionDelayer _setDataSourceModelDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(500), triggerInitialAction: false);
		protected readonly IPlaybackManagerFactory _playbackManagerFactory;
		protected readonly IBookmarkManager _bookmarkManager;
		protected readonly IClipManager _clipManager;
		protected readonly IDispatcher _dispatcher;
		protected readonly Dranetia.Phoenix.Shared.Util.ISecurityManager _securityManager;
		protected List<SyncCellInfo> _cells;
		protected bool _syncAllAllowed;
		protected ISyncPlaybackManager _syncPlaybackManager;
		private bool _increaseSizeOfThumb;
		private object _messageToken;
		private TabViewModel _currentTabViewModel;
		private VcrControlsViewModelBase _vcrControlsViewModel;
		private SyncDataSourceViewModel _dataSourceViewModel;
		/// <summary>
		/// Matches the fallback returned by ZoomToFit for an empty or reversed range.
		/// </summary>
		private double _zoom = 50;
		private bool _isInitialized;
		private bool _hasExportPermission;
	}
}
