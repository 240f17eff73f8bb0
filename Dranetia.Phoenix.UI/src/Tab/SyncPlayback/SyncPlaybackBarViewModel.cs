/*
 * View model behind the sync playback bar. It extends the shared sync bar base with investigate,
 * quick export and bookmark editing. Bookmark work goes to a SyncBookmarkHelper built with this
 * instance, which reads back its permission flags, current tab, sync manager and temporary
 * bookmark list. Investigate and export act on the sync manager's group. When multi-tab sync mode
 * is on, export widens to every multi-tab synced cell across open windows. Cleanup disposes the
 * helper before the base cleanup runs.
 */
using System;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SyncPlaybackBarViewModel : SyncPlaybackBarViewModelBase, IEditBookmarkView
    {
        private readonly SyncBookmarkHelper _syncBookmarkHelper;

        readonly ICustomUiComponent _customUIComponent;
        private readonly IGlobalWindowManager _globalWindowManager;

        private bool _hasAddPrivateBookmarkPermission;
        private bool _hasAddBookmarkPermission;
        private bool _hasDeleteBookmarkPermission;
        private bool _hasLockBookmarkPermission;
        private BookmarkModel _editBookmark;
        private bool _editBookmarkStaysOpen;

        public SyncPlaybackBarViewModel(IPlaybackManagerFactory playbackManagerFactory, IBookmarkManager bookmarkManager,
            IClipManager clipManager, IDispatcher dispatcher,
            BindingCollaborationWatcher collaborationWatcher, ISecurityManager securityManager,
            JumpToPopupViewModel jumpToPopupModel, IModalDialogService modalDialogService, IGlobalWindowManager globalWindowManager, ICustomUiComponent customUiComponent)
            : base(playbackManagerFactory, bookmarkManager, clipManager, dispatcher, securityManager, jumpToPopupModel)
        {
            // The helper keeps this instance as both its edit-bookmark view and its sync bar
            // source, and reads its properties when bookmark commands run.
            _syncBookmarkHelper = new SyncBookmarkHelper(bookmarkManager, this, modalDialogService, customUiComponent);

            _customUIComponent = customUiComponent;

            _globalWindowManager = globalWindowManager;

            InvestigateCommand = new RelayCommand(ExecuteInvestigateCommand, CanExecuteInvestigateCommand);

            // The VCR controls get the collaboration watcher; the base constructor does not
            // receive it.
            VcrControlsViewModel.CollaborationWatcher = collaborationWatcher;

            ExportCommand = new AsyncOneAtATimeCommand<object>(ExecuteQuickExportCommand, CanExecuteQuickExportCommand);
        }

        public override void Cleanup()
        {
            // The helper is disposed before the base cleanup, while this view model is still
            // intact.
            _syncBookmarkHelper.Dispose();
            base.Cleanup();
        }

        public RelayCommand InvestigateCommand { get; internal set; }

        #region Bookmarks

        public IAsyncCommand<ContextMenu> ShowAddBookmarkPopupCommand { get; set; }
        public IAsyncCommand SaveBookmarkCommand { get; set; }
        public IAsyncCommand DeleteBookmarkCommand { get; set; }
        public RelayCommand CancelBookmarkCommand { get; set; }
        public IAsyncCommand LoadThumbnailCommand { get; set; }
        #endregion

        #region Investigate

        private bool CanExecuteInvestigateCommand()
        {
            // Requires playback permission and at least one cell in the sync group; a null manager
            // disables the command.
            return PlaybackPermission &&
                   SyncPlaybackManager != null && SyncPlaybackManager.SyncPlaybackGroup.Count > 0;
        }

        private void ExecuteInvestigateCommand()
        {
            /*
             * SORRY:
             * Always entering investigate mode with the first video cell in the sync group
             */
            ICanDoPlayback cell = SyncPlaybackManager.SyncPlaybackGroup.FirstOrDefault();
            // Only the first group member is used; an empty group does nothing.
            if (cell != null)
            {
                ((VideoCellViewModelBase)cell).InvestigateCommand.Execute(null);
            }
        }

        #endregion

        #region Export
        public IAsyncCommand<object> ExportCommand { get; set; }

        internal bool CanExecuteQuickExportCommand(object parameter)
        {
            // Export availability depends only on permission, not on group contents.
            return HasExportPermission;
        }

        private async Task ExecuteQuickExportCommand(object parameter)
        {
            // The parameter is read as an object array whose second element is the menu header. A
            // null parameter or a non-string second element ends at the debug log below.
            string menuItemHeader = ((object[])parameter)?.Get(1) as string;

            if (string.IsNullOrEmpty(menuItemHeader))
            {
                Common.Logging.Log.Debug("CommandParameter is invalid.");
                return;
            }

            IList<ISerDataSource> dataSourcesCollectedWithinMemory;

            // In multi-tab mode, sources come from two places. The first is cell view models in
            // active tabs. The second is stored cell definitions in the tabs of opened TabWindows,
            // whose data sources are fetched by ID from the repository.
            if (SyncPlaybackManager.IsMultiTabSyncModeEnabled)
            {
                IEnumerable<ISerDataSource> activeSourceList = _globalWindowManager.GetCellViewModelsInActiveTabs<VideoCellViewModel>().Where(cell => cell.IsInSyncGroup && cell.SyncPlaybackManager.IsMultiTabSyncModeEnabled).Select(cell => cell.DataSource);

                // Only live-and-recording cells that are in a sync group with multi-tab sync mode
                // set are fetched; a null sync state counts as not multi-tab.
                IEnumerable<ISerDataSource> inActiveWindowSourceList = (await _globalWindowManager.GetOpenedWindows<TabWindow>().SelectMany(window => window.GetTabContainerViewModel().TabViewModels).SelectMany(tabViewModel => tabViewModel.TabDefinition.Tab.Cells)
                   .Where(cell => cell.ContentType == CellContentType.LiveVideoAndRecording && cell.IsInSyncGroup && (cell.SyncPlaybackState?.IsMultiTabSyncMode ?? false))
                   .SelectAsync(cell => _securityManager.Repository.DataSources.GetDataSourceAsync(cell.DataSourceID, false)));

                // Distinct drops sources that compare equal. For example, A and B from active tabs
                // plus B and C from windows give A, B, C.
                dataSourcesCollectedWithinMemory = activeSourceList.Concat(inActiveWindowSourceList).Distinct().ToList();
            }
            else
            {
                // Outside multi-tab mode, only this bar's own group is used, with each distinct
                // data source listed once.
                dataSourcesCollectedWithinMemory = SyncPlaybackManager.SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                                                    .Select(cell => cell.DataSource).Distinct().ToList();
            }

            // The export time follows GetLatestMouseTime: the right-click time when a scrubber
            // exists, otherwise the sync position.
            QuickExportHelper.ExecuteQuickExportFromContextMenu(_globalWindowManager, null, _securityManager, _dispatcher, menuItemHeader, GetLatestMouseTime(), dataSourcesCollectedWithinMemory);
        }
        #endregion
        
        #region Permission Checks

        public bool HasAddBookmarkPermission
        {
            get { return _hasAddBookmarkPermission; }
            set { Set(ref _hasAddBookmarkPermission, value, false, "HasAddBookmarkPermission"); }
        }

        public bool HasAddPrivateBookmarkPermission
        {
            get { return _hasAddPrivateBookmarkPermission; }
            set { Set(ref _hasAddPrivateBookmarkPermission, value, false, "HasAddPrivateBookmarkPermission"); }
        }

        public bool HasDeleteBookmarkPermission
        {
            get { return _hasDeleteBookmarkPermission; }
            set { Set(ref _hasDeleteBookmarkPermission, value, false, "HasDeleteBookmarkPermission"); }
        }

        public bool HasLockBookmarkPermission
        {
            get { return _hasLockBookmarkPermission; }
            set { Set(ref _hasLockBookmarkPermission, value, false, "HasLockBookmarkPermission"); }
        }
        #endregion

        #region Properties

        public BookmarkModel EditBookmark
        {
            get { return _editBookmark; }
            set
            {
                // Notifies only when the value differs, so setting the same bookmark again raises
                // no change.
                if (_editBookmark != value)
                {
                    _editBookmark = value;
                    NotifyPropertyChanged("EditBookmark");
                }
            }
        }

        public bool EditBookmarkStaysOpen
        {
            get { return _editBookmarkStaysOpen; }
            set { Set(ref _editBookmarkStaysOpen, value, false, "EditBookmarkStaysOpen"); }
        }

        #endregion
        
        /// <summary>
        /// Prefers the scrubber's last right-click time and falls back to the sync position when
        /// there is no scrubber. This is the bookmark helper's time rule without its context-menu
        /// check.
        /// </summary>
        internal DateTime GetLatestMouseTime()
        {
            if (SyncPlaybackManager.ScrubberViewModel != null)
            {
                return SyncPlaybackManager.ScrubberViewModel.TimeOnMouseRightClickPosition;
            }
            return SyncPlaybackManager.Position;
        }
    }

}
