/*
 * Maintains the bookmark list panel: it exposes two filtered, live views over the bookmark
 * manager's collection, with a video-only base view and a display view layered on top. Every
 * filter setter, tag change and clear-all schedules a single view refresh through a shared action
 * delayer. Edit and single delete work on a clone of the selected bookmark that is published
 * through EditBookmark. Multi-delete confirms first, then removes the permitted bookmarks in
 * parallel and reports how many failed. Messenger handlers refresh permissions, tags and owner
 * options, and drag handlers turn a bookmark dragged out of the grid into a new tab window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Humanizer;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components.TagSelector;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Messages;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Messages;
using NodaTime;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using IBookmark = Dranetia.Phoenix.Interfaces.Streaming.IBookmark;

namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
	/// <summary>
	/// The view model is both the grid's drag source and the edit view handed to the edit helper,
	/// so the helper drives this instance's edit state.
	/// </summary>
	public class BookmarkListViewModel : SeViewModelBase, IDragSource, IEditBookmarkView, IMissionControlRefresh
	{
		private readonly IWorkspaceManager _workspaceManager;
		private readonly ILaunchContentFactory _launchContentFactory;
		private readonly ISecurityManager _securityManager;
		private readonly IMessenger _messenger;
		private readonly IGlobalWindowManager _globalWindowManager;
		private readonly ICustomUiComponent _customUiComponent;
		/// <summary>
		/// Shared by every filter input, so a burst of changes such as typing schedules refreshes
		/// through one delayer built with the 333 ms FILTER_DELAY.
		/// </summary>
		private readonly IActionDelayer _filterDelayer;
		private readonly EditBookmarkHelperBase _editBookmarkHelper;
		/// <summary>
		/// Base view that hides audio and metadata bookmarks. BookmarksView consults it for every
		/// item, so it must be built before BookmarksView is refreshed.
		/// </summary>
		private System.Windows.Data.CollectionView _bookmarksNoAudio;
		private bool _hasAddPrivateBookmarkPermission;
		private bool _hasAddBookmarkPermission;
		private BookmarkModel _selectedItem;
		private bool _isDropTarget;
		private string _loadingText;
		private BookmarkModel _editBookmark;
		private bool _hasLockBookmarkPermission;
		private bool _editBookmarkStaysOpen;
		/// <summary>
		/// Display view bound to the grid. It is null before InitializeBookmarksView and after
		/// Cleanup, and FilterCollection skips the refresh while it is null.
		/// </summary>
		private System.Windows.Data.CollectionView _bookmarksView;
		private string _filterText;
		private DateTimeRangeNullable _dateTimeFilter;
		private ISerSavedFilter _currentFilter;
		private IEnumerable<CollapsedIXMERIATagsModel> _tags;
		private readonly ObservableCollection<object> _selectedTags;
		private BookmarkFilterOwner _selectedOwnerFilter;
		private BookmarkFilterLocked _selectedLockedFilter;
		private bool _canSeeOtherUsersBookmarks;

		/// <summary>
		/// The assignment order matters. BookmarkManager must be set before SetOwnerFilterOptions
		/// reads its owners, and the delayer must exist before the filter setters below call
		/// FilterCollectionDelayed.
		/// </summary>
		public BookmarkListViewModel(IBookmarkManager bookmarkManager, IWorkspaceManager workspaceManager, ILaunchContentFactory launchContentFactory, ISecurityManager securityManager, IMessenger messenger, ISchedulerFactory scheduler, IGlobalWindowManager globalWindowManager, ICustomUiComponent customUiComponent, IModalDialogService modalDialogService)
		{
			BookmarkManager = bookmarkManager;
			_workspaceManager = workspaceManager;
			_launchContentFactory = launchContentFactory;
			_securityManager = securityManager;
			_messenger = messenger;
			_globalWindowManager = globalWindowManager;
			_customUiComponent = customUiComponent;
			_filterDelayer = scheduler.GetActionDelayer(FILTER_DELAY, false, true);

			// The list is created once and then cleared and refilled in place by
			// SetOwnerFilterOptions, which would fail if it ran before this assignment.
			BookmarkFilterOwnerOptions = new ArrayList();
			SetOwnerFilterOptions();
			BookmarkFilterOptionsLocked = new ArrayList
			{
				GetKeyValuePair(BookmarkFilterLocked.LockedAndUnlockedBookmarks),
				GetKeyValuePair(BookmarkFilterLocked.LockBookmarks)
			};
			// These setters already schedule a refresh, but BookmarksView is still null at this
			// point, so FilterCollection does nothing.
			SelectedOwnerFilter = BookmarkFilterOwner.PrivateAndPublic;
			SelectedLockedFilter = BookmarkFilterLocked.LockedAndUnlockedBookmarks;

			BookmarkListPreviewMouseDblClkCommand = new RelayCommand<MouseEventArgs>(ExecuteBookmarkListPreviewMouseDblClkCommand);
			BookmarkListSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(BookmarkList_SelectionChanged);
			BookmarkListDropCommand = new RelayCommand<DragEventArgs>(BookmarkList_Drop);
			BookmarkListDragEnterCommand = new RelayCommand<DragEventArgs>(BookmarkList_DragEnter);
			BookmarkListDragLeaveCommand = new RelayCommand<DragEventArgs>(BookmarkList_DragLeave);
			EditBookmarkCommand = new AsyncDelegateCommand<IList<object>>(BookmarkList_EditBookmark, BookmarkList_CanEditBookmark);
			ConfirmDeleteBookmarkCommand = new RelayCommand(BookmarkList_ConfirmDeleteBookmark, BookmarkList_CanDeleteBookmark);
			ClearAllFiltersCommand = new RelayCommand(BookmarkList_ClearAllFilters);
			RefreshCommand = new RelayCommand(ExecuteRefreshCommand, CanExecuteRefreshCommand);
			DeleteBookmarksCommand = new AsyncDelegateCommand<IList<object>>(ExecuteDeleteBookmarksCommand, CanExecuteDeleteBookmarksCommand);

			// The helper receives this instance as its edit view, so it shares EditBookmark and
			// the edit commands with this class.
			_editBookmarkHelper = new EditBookmarkHelperBase(bookmarkManager, this, modalDialogService, customUiComponent);

			_selectedTags = new ObservableCollection<object>();
			// Each add, remove or clear of selected tags re-resolves the matching data sources and
			// then schedules a refresh.
			_selectedTags.CollectionChanged += SelectedTagsChanged;

			// The messenger keeps these registrations until Cleanup calls Unregister(this).
			_messenger.Register<UserLoginMessage>(this, OnUserLoggedIn);
			_messenger.Register<RefreshTagsMessage>(this, RefreshTagsMessageReceived);
			_messenger.Register<SystemConnectionChangedMessage>(this, OnSystemConnectionsChanged);
			_messenger.Register<BookmarksLoadedMessage>(this, BookmarksLoadedMessageReceived);
		}

		public System.Windows.Data.CollectionView Bookmarks
		{
			get{ return _bookmarksNoAudio; }
			set
			{
				// Owner options depend on the bookmark manager's owner list, so they are rebuilt
				// whenever a new base view is assigned.
				if (Set(ref _bookmarksNoAudio, value))
				{
					//ensure the filters have the right values
					SetOwnerFilterOptions();
				}
			}
		}

		public IBookmarkManager BookmarkManager { get; }

		public bool HasAddBookmarkPermission
		{
			get { return _hasAddBookmarkPermission; }
			set
			{
				if (_hasAddBookmarkPermission != value)
				{
					_hasAddBookmarkPermission = value;
					NotifyPropertyChanged("HasAddBookmarkPermission");
				}
			}
		}

		public bool HasAddPrivateBookmarkPermission
		{
			get { return _hasAddPrivateBookmarkPermission; }
			set { Set(ref _hasAddPrivateBookmarkPermission, value); }
		}

		public BookmarkModel SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (_selectedItem != value)
				{
					_selectedItem = value;
					NotifyPropertyChanged("SelectedItem");
				}
			}
		}

		public bool IsDropTarget
		{
			get { return _isDropTarget; }
			set { Set(ref _isDropTarget, value); }
		}

		public string LoadingText
		{
			get { return _loadingText; }
			set { Set(ref _loadingText, value); }
		}

		public BookmarkModel EditBookmark
		{
			get { return _editBookmark; }
			set { if (Set(ref _editBookmark, value)) Common.Logging.Log.Debug($"EditBookmark={_editBookmark?.DisplayName}"); }
		}

		public bool HasLockBookmarkPermission
		{
			get { return _hasLockBookmarkPermission; }
			set { Set(ref _hasLockBookmarkPermission, value); }
		}

		public bool EditBookmarkStaysOpen
		{
			get { return _editBookmarkStaysOpen; }
			set { Set(ref _editBookmarkStaysOpen, value); }
		}

		public CollectionView BookmarksView
		{
			get { return _bookmarksView; }
			private set { Set(ref _bookmarksView, value); }
		}

		public string FilterText
		{
			get { return _filterText; }
			set
			{
				// Only a real change schedules a refresh, so assigning the same text again does
				// nothing.
				if (Set(ref _filterText, value))
				{
					FilterCollectionDelayed();
				}
			}
		}

		public DateTimeRangeNullable DateTimeFilter
		{
			get { return _dateTimeFilter; }
			set
			{
				if (Set(ref _dateTimeFilter, value))
				{
					FilterCollectionDelayed();
				}
			}
		}
		private static readonly DateTime _FILTER_NORMALIZED_START_DATE = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
		private static readonly DateTime _FILTER_NORMALIZED_END_DATE = new DateTime(2000, 1, 1, 23, 59, 59, DateTimeKind.Local);
		/// <summary>
		/// Refresh delay used to build _filterDelayer in the constructor.
		/// </summary>
		private static TimeSpan FILTER_DELAY = TimeSpan.FromMilliseconds(333);

		public ISerSavedFilter CurrentFilter
		{
			get { return _currentFilter; }
			set { Set(ref _currentFilter, value); }
		}

		public IEnumerable<CollapsedIXMERIATagsModel> Tags
		{
			get { return _tags; }
			private set { Set(ref _tags, value); }
		}
		/// <summary>
		/// IDs of the data sources that carry any selected tag. OnFilter only consults this list
		/// while at least one tag is selected.
		/// </summary>
		private readonly IList<string> _tagFilteredDataSources = new List<string>();

		public ObservableCollection<object> SelectedTags
		{
			get { return _selectedTags; }
		}

		/// <summary>
		/// Holds KeyValuePair&lt;Enum, string&gt; entries that pair each owner filter value with
		/// its localized description for display.
		/// </summary>
		public System.Collections.IList BookmarkFilterOwnerOptions { get; private set; }

		public BookmarkFilterOwner SelectedOwnerFilter
		{
			get { return _selectedOwnerFilter; }
			set
			{
				if (Set(ref _selectedOwnerFilter, value))
				{
					FilterCollectionDelayed();
				}
			}
		}

		public System.Collections.IList BookmarkFilterOptionsLocked { get; private set; }

		public BookmarkFilterLocked SelectedLockedFilter
		{
			get { return _selectedLockedFilter; }
			set { if (Set(ref _selectedLockedFilter, value)) { FilterCollectionDelayed(); } }
		}

		public bool CanSeeOtherUsersBookmarks
		{
			get { return _canSeeOtherUsersBookmarks; }
			set { Set(ref _canSeeOtherUsersBookmarks, value); }
		}

		public ICommand RefreshCommand { get; }
		public IAsyncCommand DeleteBookmarksCommand { get; }

		private bool CanExecuteRefreshCommand()
		{
			return !BookmarkManager.IsLoading;
		}

		private void ExecuteRefreshCommand()
		{
			// The loading state is checked again here because Execute can be called without
			// CanExecute.
			if (!BookmarkManager.IsLoading)
			{
				LoadingText = PhoenixStrings.LoadingText;
				BookmarkManager.LoadBookmarks(); // reloads and broadcasts event when complete
				LoadingText = null;
			}
		}

		public RelayCommand<MouseEventArgs> BookmarkListPreviewMouseDblClkCommand { get; private set; }

		private void ExecuteBookmarkListPreviewMouseDblClkCommand(MouseEventArgs e)
		{
			// If multiple selections are done (inc. using ctrl), loading into cells is not handled
			if (Keyboard.Modifiers != ModifierKeys.Control)  // ignore CTRL-DBL Click
			{
				/*
				 * BookmarkListPreviewMouseDblClkCommand is only bound to a DataGrid, so both Source and OriginalSource should be a DataGrid or one of its children...
				 * If the DataGrid has a ScrollBar - need to make sure the PreviewMouseDblClick is not being handled there, if it does, ignore...
				 */
				if (e.Source is DataGrid && (e.OriginalSource as DependencyObject).FindVisualParent<ScrollBar>() == null)
				{
					// Loads the selected bookmark into the next free cell. Nothing happens if no
					// row is selected.
					if (SelectedItem != null)
					{
						_workspaceManager.LoadCellSourceInNextAvailableCell(SelectedItem, LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK, false);
					}
				}
			}
		}

		public RelayCommand<SelectionChangedEventArgs> BookmarkListSelectionChangedCommand { get; }

		private void BookmarkList_SelectionChanged(SelectionChangedEventArgs e)
		{
			// Edit and delete depend on the selection, which the grid changes without a property
			// the commands watch.
			EditBookmarkCommand.RaiseCanExecuteChanged();
			DeleteBookmarksCommand.RaiseCanExecuteChanged();
			ConfirmDeleteBookmarkCommand.RaiseCanExecuteChanged();
		}

		public RelayCommand<DragEventArgs> BookmarkListDropCommand { get; }
		public RelayCommand<DragEventArgs> BookmarkListDragEnterCommand { get; }
		public RelayCommand<DragEventArgs> BookmarkListDragLeaveCommand { get; }

		#region Comments

		public IAsyncCommand<ContextMenu> ShowAddBookmarkPopupCommand { get; set; }
		#endregion

		#region Editing Bookmarks

		/// <summary>
		/// Result holder for one bookmark in a multi-delete. Each parallel delete writes only its
		/// own request. Result starts as BookmarkDoesNotExist, so a request that is never given
		/// another value counts as a failure.
		/// </summary>
		private class DeleteBookmarkModelRequest
		{
			public BookmarkModel Bookmark { get; }
			public SaveBookmarkResultType Result { get; set; } = SaveBookmarkResultType.BookmarkDoesNotExist;

			public DeleteBookmarkModelRequest(BookmarkModel bookmark)
			{
				Bookmark = bookmark;
			}
		}

		public IAsyncCommand EditBookmarkCommand { get; private set; }

		/// <summary>
		/// All three checks must pass, and then exactly one grid item must be selected. For
		/// example, a null argument counts as 0 and returns false, and two items return false even
		/// with permission.
		/// </summary>
		private bool BookmarkList_CanEditBookmark(IList<object> arg)
		{
			if (HasAddBookmarkPermission && SelectedItem != null && SelectedItem.CanEdit)
			{
				return (arg?.Count ?? 0) == 1;
			}
			return false;
		}

		private async Task BookmarkList_EditBookmark(IList<object> arg)
		{
			if (EditBookmark != null)
			{
				// cancel any pending edit
				CancelBookmarkCommand.ExecuteIfCan();
			}
			// Lazy properties are loaded before cloning so the copy carries them. Edits then go to
			// the copy rather than to the list item on show.
			await BookmarkManager.LoadLazyPropertiesAsync(SelectedItem);
			var temp = SelectedItem.Clone() as BookmarkModel;
			temp.SerenityResponse = SaveBookmarkResultType.Success;
			temp.EditErrorMessage = null;
			temp.IsDeleting = false;
			temp.IsEditing = true;
			temp.IgnoreAudioLock = false;   // always set false when opening edit dialog
			// Publishing the prepared clone is what opens the edit panel. The setter also logs the
			// name it shows.
			EditBookmark = temp;
		}

		public RelayCommand ConfirmDeleteBookmarkCommand { get; private set; }

		private bool BookmarkList_CanDeleteBookmark()
		{
			return SelectedItem?.CanDelete ?? false;
		}

		/// <summary>
		/// Reuses the edit panel as a delete prompt: the clone is flagged as both deleting and
		/// editing, and its error message holds the delete prompt text. The command's CanExecute
		/// requires a deletable SelectedItem, which the Clone call relies on.
		/// </summary>
		private void BookmarkList_ConfirmDeleteBookmark()
		{
			if (EditBookmark != null)
			{
				// cancel any pending edit
				CancelBookmarkCommand.ExecuteIfCan();
			}
			var temp = SelectedItem.Clone() as BookmarkModel;
			temp.SerenityResponse = SaveBookmarkResultType.BookmarkDoesNotExist;
			temp.EditErrorMessage = PhoenixStrings.BookmarkDeletePromptMessage;
			temp.IsDeleting = true;
			temp.IsEditing = true;
			temp.IgnoreAudioLock = false;   // always set false when opening edit dialog

			EditBookmark = temp;
		}

		public IAsyncCommand SaveBookmarkCommand { get; set; }
		public IAsyncCommand DeleteBookmarkCommand { get; set; }
		public RelayCommand CancelBookmarkCommand { get; set; }

		public IAsyncCommand LoadThumbnailCommand { get; set; }
		#endregion Editing Bookmarks

		public RelayCommand ClearAllFiltersCommand { get; }

		/// <summary>
		/// While this is set, FilterCollection skips refreshing, so clearing all filters does not
		/// refresh once per reset filter.
		/// </summary>
		private bool _deferRefresh;
		private bool _isDeleteInProgress;

		/// <summary>
		/// Five filters are reset under the deferral flag, and the finally block schedules a single
		/// refresh even if a reset throws.
		/// </summary>
		private void BookmarkList_ClearAllFilters()
		{
			try
			{
				_deferRefresh = true;
				FilterText = null;
				DateTimeFilter = null;
				// Clearing raises SelectedTagsChanged, which empties the tag data-source list and
				// schedules its own refresh through the same delayer.
				SelectedTags.Clear();
				SelectedLockedFilter = BookmarkFilterLocked.LockedAndUnlockedBookmarks;
				SelectedOwnerFilter = BookmarkFilterOwner.PrivateAndPublic;
			}
			finally
			{
				_deferRefresh = false;
				FilterCollectionDelayed();
			}
		}

		public void InitializeBookmarksView()
		{
			// Both views wrap the same manager collection, so they show its changes and differ
			// only in filter and sort.
			Bookmarks = new ListCollectionView(BookmarkManager.Bookmarks);
			Bookmarks.Filter = VideoOnlyFilterPredicate;
			BookmarksView = new ListCollectionView(BookmarkManager.Bookmarks);
			// OnFilter first defers to Bookmarks.PassesFilter, so the display view keeps the
			// video-only rule and adds the user filters on top.
			BookmarksView.Filter = OnFilter;
			// Rows are ordered by data source name, ascending.
			BookmarksView.SortDescriptions.Add(new SortDescription("DataSourceName", ListSortDirection.Ascending));
		}

		/// <summary>
		/// After login, bindings re-read Bookmarks and the saved filter is created when none exists
		/// yet.
		/// </summary>
		private void OnUserLoggedIn(UserLoginMessage obj)
		{
			NotifyPropertyChanged("Bookmarks");
			InitCurrentFilter();
		}

		/// <summary>
		/// The tag handler is detached before the selected tags are cleared, so clearing does not
		/// start a data-source lookup or a refresh on a view that is being torn down.
		/// </summary>
		public override void Cleanup()
		{
			// unregister all messages
			_messenger.Unregister(this);

			// clear out the collection view
			BookmarksView = null;

			//remove handlers
			_selectedTags.CollectionChanged -= SelectedTagsChanged;
			//clear for the next view
			_selectedTags.Clear();
			_editBookmarkHelper.Dispose();
			Tags = null;
			base.Cleanup();
		}

		private void InitCurrentFilter()
		{
			if (CurrentFilter != null)
			{
				SetFilterProperties(CurrentFilter);
			}
			else
			{
				CurrentFilter = new Dranetia.Serenity.Resources.Custom.SerSavedFilter();
			}
		}

		private void UpdateCurrentFilter()
		{
			
		}

		private void SetFilterProperties(ISerSavedFilter filter)
		{
		}

		/// <summary>
		/// Keeps only bookmarks that are neither audio nor metadata. Items that are not bookmark
		/// models are rejected.
		/// </summary>
		private bool VideoOnlyFilterPredicate(object item)
		{
			BookmarkModel bookmark = item as BookmarkModel;
			if (bookmark == null)
				return false;

			if (bookmark.IsAudio || bookmark.IsMetadata)
				return false;

			return true;
		}

		/// <summary>
		/// Checks are applied in order: video-only base, date range, tags, lock state, owner and
		/// then free text. The first check that fails rejects the item, and with no text every item
		/// that passes the other checks is kept.
		/// </summary>
		private bool OnFilter(object item)
		{
			BookmarkModel bookmark = item as BookmarkModel;
			if (bookmark == null)
				return false;

			if (!Bookmarks.PassesFilter(bookmark))
				return false;

			// The date filter applies only when it is set and valid. An invalid range is treated
			// as no date filter.
			if (DateTimeFilter != null && DateTimeFilter.IsValid)
			{
				if (!DateTimeFilter.IsWithinRange(bookmark.Time))
					return false;
			}

			// With tags selected, a bookmark passes only if its data source was resolved for those
			// tags. While the lookup is still pending the list is empty, so the tag check fails
			// for every bookmark.
			if (SelectedTags.Count > 0 && !_tagFilteredDataSources.Contains(bookmark.DataSourceId))
			{
				return false;
			}

			// Only the LockBookmarks option narrows the list. LockedAndUnlockedBookmarks passes
			// every bookmark.
			if (SelectedLockedFilter == BookmarkFilterLocked.LockBookmarks && !bookmark.IsLocked)
			{
				return false;
			}

			if (!PassesOwnerFilter(bookmark))
			{
				return false;
			}

			if (FilterText.IsNullOrEmpty())
			{
				return true;
			}
			// Text matches anywhere in the name, description or data source number, ignoring case
			// under the current culture.
			StringComparison caseSensitivity = StringComparison.CurrentCultureIgnoreCase;
			if (!String.IsNullOrEmpty(bookmark.DisplayName) && bookmark.DisplayName.IndexOf(_filterText, caseSensitivity) >= 0)
			{
				return true;
			}
			if (!String.IsNullOrEmpty(bookmark.Description) && bookmark.Description.IndexOf(_filterText, caseSensitivity) >= 0)
			{
				return true;
			}
			// The number is matched as text, so filter "12" matches data source number 112.
			if (bookmark.DataSourceNumber.HasValue)
			{
				if (bookmark.DataSourceNumber.Value.ToString().IndexOf(_filterText, caseSensitivity) >= 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Refreshing re-runs OnFilter on every item in the manager's collection.
		/// </summary>
		private void FilterCollection()
		{
			if (BookmarksView != null && !_deferRefresh)
			{
				BookmarksView.Refresh();
				UpdateCurrentFilter();
			}
		}

		/// <summary>
		/// Every filter change goes through here, so several changes inside the delay window can
		/// end up in one refresh.
		/// </summary>
		private void FilterCollectionDelayed()
		{
			_filterDelayer.Execute(() =>
			{
				FilterCollection();
			});
		}

		/// <summary>
		/// Fetches tags from a new provider and replaces Tags as a whole once the fetch finishes.
		/// </summary>
		private async Task RefreshTags()
		{
			var newTags = await new TagsProvider().GetTags(_securityManager);
			Tags = newTags;
		}

		private async void SelectedTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The data sources are resolved right away, outside the delayer, and only the refresh
			// goes through the same delayer as the other filters. The list is cleared and refilled
			// first, so FilterCollection then sees the new set.
			_tagFilteredDataSources.Clear();
			if (SelectedTags.Count > 0)
			{
				// Selected tags are passed as strings. The data sources that match are mapped to
				// IDs and stored for OnFilter.
				var sources = await _securityManager.Repository.DataSources.GetDataSourcesByTagAsync(SelectedTags.Select(t => t.ToString()).ToList(), true);
				_tagFilteredDataSources.AddRange(sources.Select(ds => ds.ID));
			}
			FilterCollectionDelayed();
		}

		/// <summary>
		/// Shows the copy cursor for dragged bookmarks or valid launch content and the no-drop
		/// cursor for anything else. The event is marked handled in both cases.
		/// </summary>
		private void BookmarkList_DragEnter(DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(BookmarkModel)) || e.IsValidLaunchContent())
			{
				IsDropTarget = true;
				e.Effects = DragDropEffects.Copy;
				e.Handled = true;
			}
			else
			{
				IsDropTarget = false;
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}

		private void BookmarkList_DragLeave(DragEventArgs e)
		{
			if (IsDropTarget)
			{
				IsDropTarget = false;
				e.Handled = true;
			}
		}

		/// <summary>
		/// A drop on the list only resets the hover state and cursor. The dropped payload itself is
		/// not read here.
		/// </summary>
		private void BookmarkList_Drop(DragEventArgs e)
		{
			if (IsDropTarget)
			{
				IsDropTarget = false;
				e.Handled = true;
				CursorHelper.OverrideCursor(null);
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Starts a drag only when the grid's selected item is a bookmark, and records it as the
		/// drag context on the source element.
		/// </summary>
		public bool CanStartDrag(FrameworkElement source)
		{
			// Need to save the starting point for drag
			DataGrid dataGrid = source as DataGrid;
			if (dataGrid != null && dataGrid.SelectedItem is BookmarkModel)
			{
				var model = dataGrid.SelectedItem as BookmarkModel;
				DragHelper.SetDragContext(source, model);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The dragged data is launch content built from the selected bookmark, not the bookmark
		/// model itself.
		/// </summary>
		public object GetDragObject(FrameworkElement source)
		{
			// Occurs successfully, so create the object to drag
			DataGrid dataGrid = source as DataGrid;
			if (dataGrid == null || !(dataGrid.SelectedItem is BookmarkModel))
			{
				return null;
			}
			else
			{
				return _launchContentFactory.Get(dataGrid.SelectedItem as BookmarkModel);
			}
		}

		public Type GetDragObjectType()
		{
			return _launchContentFactory.GenericPayloadType;
		}

		/// <summary>
		/// A result of None means nothing accepted the drop. In that case the payload's data
		/// sources open in a new tab window at the drop coordinates, unless an edit is open.
		/// </summary>
		public void DragCompleted(DragDropEffects result, System.Windows.IDataObject dragObject, Rect newDropWindowCoords)
		{
			DropPayload payload = null;
			try
			{
				payload = dragObject.GetDropPayload();
			}
			catch (Exception e)
			{
				Log.DebugException(e);
				return;
			}

			// A payload that cannot be read, or that has no data sources, ends the drag quietly
			// with a debug log.
			if (!payload.DataSources.Any())
			{
				Log.Debug("Null LaunchDataSource");
				return;
			}

			//Drag out
			if (result == DragDropEffects.None)
			{
				// if edit bookmark is open - do not float a tab window out of them main tab
				if (EditBookmark == null)
					_messenger.Send(new NewTabWindowMessage(newDropWindowCoords, null, null, null, null, null, null, payload.DataSources, null, LaunchContentSourceTriggerType.DRAG_AND_DROP));
			}
		}

		#region IMissionControlRefresh

		/// <summary>
		/// The three permissions are fetched one after another. If a fetch throws, the rest keep
		/// their earlier values and the error is logged as a warning.
		/// </summary>
		private async void OnSystemConnectionsChanged(SystemConnectionChangedMessage obj)
		{
			try
			{
				HasAddBookmarkPermission = await BookmarkManager.GetHasAddBookmarkPermissionAsync();
				HasAddPrivateBookmarkPermission = await BookmarkManager.GetHasAddPrivateBookmarkPermissionAsync();
				HasLockBookmarkPermission = await BookmarkManager.GetHasLockBookmarkPermissionAsync();
			}
			catch (Exception e)
			{
				Log.WarnException(e);
			}
		}

		#endregion

		private void RefreshTagsMessageReceived(RefreshTagsMessage obj)
		{
			RefreshTags().RunAsync();
		}

		/// <summary>
		/// Runs after each bookmark load, including the one started by Refresh. New owners can
		/// change whether the others' private option is offered.
		/// </summary>
		private void BookmarksLoadedMessageReceived(BookmarksLoadedMessage msg)
		{
			RefreshTags().RunAsync();
			SetOwnerFilterOptions();
		}

		/// <summary>
		/// One selected item follows the single-delete rule, which needs a deletable SelectedItem.
		/// Two or more are allowed at this stage and sorted by permission during execution, and
		/// zero or null is refused.
		/// </summary>
		private bool CanExecuteDeleteBookmarksCommand(IList<object> arg)
		{
			var count = arg?.Count ?? 0;
			if (count == 1)
			{
				return ConfirmDeleteBookmarkCommand.CanExecute(null);
			}
			else
			{
				return count > 1;
			}
		}

		/// <summary>
		/// A single item goes through the inline delete prompt. Larger selections go through
		/// confirmation dialogs and a parallel delete instead.
		/// </summary>
		private async Task ExecuteDeleteBookmarksCommand(IList<object> arg)
		{
			if (arg.Count == 1)
			{
				ConfirmDeleteBookmarkCommand.ExecuteIfCan();
				return;
			}

			var bookmarksAll = arg.OfType<BookmarkModel>();

			// Non-bookmark items are dropped. For example, with 5 bookmarks of which 2 are not
			// deletable, 3 delete requests are built and 2 bookmarks are only logged.
			var bookmarksUnauthorized = bookmarksAll.Where(bm => !bm.CanDelete).ToList();
			var bookmarksAuthorized = bookmarksAll.Where(bm => bm.CanDelete).Select(bm => new DeleteBookmarkModelRequest(bm)).ToList();

			if (bookmarksAuthorized.Count == 0 && bookmarksUnauthorized.Count == 0)
			{
				Log.Warn("The list does not contain any BookmarkModels.");
				return;
			}

			// When no selected bookmark may be deleted, the user is told so and nothing is
			// deleted.
			if (bookmarksAuthorized.Count == 0 && bookmarksUnauthorized.Count > 0)
			{
				var dialogViewModelNotAuthorized = new ConfirmationDialogViewModel(PhoenixStrings.DeleteBookmarksConfirmationTitle,
																					PhoenixStrings.DeleteBookmarksNotAuthorizedMessage,
																					new DialogButtonDefault());

				_globalWindowManager.ShowConfirmationDialog(dialogViewModelNotAuthorized);
				return;
			}

			if (bookmarksUnauthorized.Count > 0)
			{
				Log.Info($"{bookmarksUnauthorized.Count}/{bookmarksAll.Count()} bookmark(s) were ignored because the user does not have authorization to delete them.");
			}

			var dialogViewModel = new ConfirmationDialogViewModel(
				PhoenixStrings.DeleteBookmarksConfirmationTitle,
				string.Format(PhoenixStrings.DeleteBookmarksConfirmationMessage, bookmarksAuthorized.Count),
				new DialogButtonModel(PhoenixStrings.OkButton, isDefaultButton: false),
				new DialogButtonDefaultCancel()
			);

			// Only an explicit OK, meaning a true dialog result, starts deletion. Cancel or
			// closing the dialog do nothing.
			if (_globalWindowManager.ShowConfirmationDialog(dialogViewModel) == true)
			{
				try
				{
					IsDeleteInProgress = true;

					try
					{
						// The in-progress flag is cleared in the inner finally, so it resets even
						// when a delete throws and the outer catch shows the error dialog.
						await bookmarksAuthorized.ParallelForEachAsync(DeleteBookmark);
					}
					finally
					{
						IsDeleteInProgress = false;
					}

					// Any result other than Success counts as failed. For example, 1 failure out
					// of 3 requests shows the failure message with counts 1 and 3.
					var removals = bookmarksAuthorized.Where(r => r.Result != SaveBookmarkResultType.Success).ToList();

					if (removals.Count > 0)
					{
						var dialogViewModelFailedResults = new ConfirmationDialogViewModel(
							PhoenixStrings.DeleteBookmarksConfirmationTitle,
							string.Format(PhoenixStrings.DeleteBookmarksFailedMessage, removals.Count, bookmarksAuthorized.Count),
							new DialogButtonDefault()
						);

						_globalWindowManager.ShowConfirmationDialog(dialogViewModelFailedResults);
					}
				}
				catch (Exception e)
				{
					_globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
						PhoenixStrings.DeleteBookmarksConfirmationTitle,
						string.Format(PhoenixStrings.DeleteBookmarksErrorMessage),
						new DialogButtonDefault()
					));

					Log.WarnException(e);
				}
			}
		}

		public bool IsDeleteInProgress
		{
			get { return _isDeleteInProgress; }
			set
			{
				if (Set(ref _isDeleteInProgress, value))
				{
					DeleteBookmarksCommand.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// A bookmark that cannot be deleted gets NotAuthorized without any call to the manager.
		/// </summary>
		private async Task DeleteBookmark(DeleteBookmarkModelRequest deleteRequest)
		{
			if (!deleteRequest.Bookmark.CanDelete)
			{
				deleteRequest.Result = SaveBookmarkResultType.NotAuthorized;
				return;
			}

			// Associated non-video locks are removed first, and the bookmark is deleted only if
			// that succeeds. Otherwise the result is DeleteLocksFailed and the bookmark remains.
			if (await BookmarkManager.DeleteAssociatedNonVideoLocksAsync(deleteRequest.Bookmark))
			{
				if (await BookmarkManager.DeleteBookmarkAsync(deleteRequest.Bookmark))
				{
					deleteRequest.Result = SaveBookmarkResultType.Success;
				}
				else
				{
					deleteRequest.Result = SaveBookmarkResultType.Failure;
				}
			}
			else
			{
				deleteRequest.Result = SaveBookmarkResultType.DeleteLocksFailed;
			}
		}

		/// <summary>
		/// The three fixed options are always offered, and the others' private option is added only
		/// when other owners can be present.
		/// </summary>
		private void SetOwnerFilterOptions()
		{
			var options = BookmarkFilterOwnerOptions;
			options.Clear();
			options.Add(GetKeyValuePair(BookmarkFilterOwner.PrivateAndPublic));
			options.Add(GetKeyValuePair(BookmarkFilterOwner.Private));
			options.Add(GetKeyValuePair(BookmarkFilterOwner.Public));
			if (CanSeeOtherUsersLockedBookmarks())
			{
				options.Add(GetKeyValuePair(BookmarkFilterOwner.OthersPrivate));
			}
			NotifyPropertyChanged("BookmarkFilterOwnerOptions");
		}

		/// <summary>
		/// Returns true with more than one owner and false with none. With exactly one owner, it
		/// returns true when that owner is not the current user.
		/// </summary>
		private bool CanSeeOtherUsersLockedBookmarks()
		{
			int nbrOwners = BookmarkManager.Owners.Count();
			if (nbrOwners > 1)
			{
				return true;
			}

			if (nbrOwners == 1)
			{
				var upn = _securityManager.SerUser.UPN;
				var split = upn.Split(new char[] { '@' });
				// The UPN is shortened to the part before '@' when it has no '@' or its domain is
				// exactly "LOCAL". For example, "user@LOCAL" becomes "user", while "user@corp"
				// stays whole.
				if (split.Length == 1 || split[1].Equals("LOCAL"))
				{
					upn = split[0];
				}
				return !BookmarkManager.Owners.Contains(upn);
			}

			return false;
		}

		private KeyValuePair<Enum, string> GetKeyValuePair(Enum value)
		{
			return new KeyValuePair<Enum, string>(value, value.GetLocalizedDescription());
		}

		/// <summary>
		/// The system ID is ignored: the current user's UPN is returned for every bookmark.
		/// </summary>
		private string GetUser(string systemId)
		{
			return _securityManager.SerUser.UPN;
		}

		/// <summary>
		/// Ownership is decided by comparing the bookmark's owner UPN, case-sensitively, with the
		/// current user's UPN after the same "LOCAL" shortening.
		/// </summary>
		private bool BelongsToCurrentUser(BookmarkModel bookmark)
		{
			var upn = GetUser(bookmark.SystemId);
			var split = upn.Split(new char[] { '@' });
			if (split.Length == 1 || split[1].Equals("LOCAL"))
			{
				upn = split[0];
			}
			return string.Equals(bookmark.OwnerUpn, upn);
		}

		/// <summary>
		/// Public keeps non-private bookmarks, Private keeps the user's own private ones, and
		/// OthersPrivate keeps private ones owned by others.
		/// </summary>
		private bool PassesOwnerFilter(BookmarkModel bookmark)
		{
			switch (SelectedOwnerFilter)
			{
				case BookmarkFilterOwner.Public:
					return bookmark.IsPrivate == false;

				case BookmarkFilterOwner.Private:
					return bookmark.IsPrivate && BelongsToCurrentUser(bookmark);

				case BookmarkFilterOwner.OthersPrivate:
					return bookmark.IsPrivate && !BelongsToCurrentUser(bookmark);

				// The default option hides private bookmarks owned by other users.
				case BookmarkFilterOwner.PrivateAndPublic:
					return bookmark.IsPrivate == false || BelongsToCurrentUser(bookmark);

				// Any other enum value applies no owner filtering.
				default:
					return true;
			}
		}
	}
}
