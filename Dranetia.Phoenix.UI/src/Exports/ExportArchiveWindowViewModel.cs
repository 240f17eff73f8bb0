/*
 * Backs the export archive window. It loads the list of exports, reloads it every five seconds,
 * filters it by text and by tags, and lets the user trash, delete, rename, retry, cancel, download
 * or stream an export. The constructor builds the commands and dialogs, registers two messenger
 * handlers and wraps the observable list in a thread-safe wrapper. That wrapper is shared by the
 * loader, the permission checks and the streaming-status handlers. The constructor also installs
 * OnFilter on the collection's default view and starts an initial load plus a dispatcher timer;
 * the timer starts a further load only while none is tracked. Streaming status messages set
 * per-export preparing, streaming and warning state and a window-wide preparation flag. Trash and
 * delete actions run inside confirmation-dialog callbacks and end by reloading the list, and
 * Cleanup must run to unregister from the messenger, stop the timer and detach the dialog
 * handlers.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Humanizer;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Data;
using Dranetia.Phoenix.DataTypes;
using System.Windows.Threading;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;
using WinForms = System.Windows.Forms;
using TaskExtensions = Dranetia.Phoenix.Common.Extensions.TaskExtensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Holds live registrations on the static default messenger and a running dispatcher timer from
    /// construction on, so an instance keeps receiving messages and reloading until Cleanup is
    /// called.
    /// </summary>
    public class ExportArchiveWindowViewModel : SeViewModelBase
    {
        #region Constants
        /// <summary>
        /// Value that the low-disk-space dialog's OK command writes into UserExportDownloadAction;
        /// ExecuteDownloadExport stops the download when it reads Cancel.
        /// </summary>
        private enum ExportDownloadActions
        {
            Continue,
            Cancel
        }

        /// <summary>
        /// Interval of the polling timer in milliseconds, so a reload is attempted about every five
        /// seconds while no load is tracked.
        /// </summary>
        private const int EXPORT_REQUEST_TIMER_MS = 5000;
        #endregion

        #region Fields
        /// <summary>
        /// The download, streaming and server-side managers are all taken from the ExportManager
        /// passed to the constructor rather than injected one by one.
        /// </summary>
        private readonly ExportDownloadManager _exportDownloadManager;
        private readonly ExportStreamingManager _exportStreamingManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISecurityManager _securityManager;
        private readonly IDispatcher _dispatcher;
        private readonly IModalDialogService _modalDialogService;
        protected readonly ExportSerenityManager _exportSerenityManager;

        private string _infoMessage;

        /// <summary>
        /// ContextIdle priority lets ticks run only after higher-priority dispatcher work such as
        /// input and rendering; Cleanup stops the timer and sets this field to null.
        /// </summary>
        private DispatcherTimer _requestExportsTimer = new DispatcherTimer(DispatcherPriority.ContextIdle);
        /// <summary>
        /// The load currently in flight, or null. The timer skips its tick while this is set, and
        /// LoadExportArchiveList cancels and replaces it whenever a new load starts.
        /// </summary>
        private LoadExportArchiveListRequest _currentLoadRequest;
        /// <summary>
        /// Wraps ExportArchiveList so that every load request and the lookups done by the message
        /// handlers use the same wrapper; it is handed to each LoadExportArchiveListRequest.
        /// </summary>
        private readonly ThreadSafeListWrapper<ExportedDataSetModel> _exportArchiveListThreadSafe;

        private bool _isLoading;

        private ExportConfirmationDialogViewModel _confirmationDialogViewModel;
        private ExportPasswordDialogViewModel _exportPasswordDialogViewModel;
        private ExportEditDialogViewModel _exportEditDialogViewModel;
        private List<DownloadExportOption> _downloadExportOptions;

        /// <summary>
        /// Bound enable state for the action buttons: false while the confirmation or edit dialog
        /// is displayed and while a retry runs.
        /// </summary>
        private bool _isButtonEnabled;
        private bool _hasSelectedManageExportPermission;
        private bool _hasFailedManageExportPermission;

        /// <summary>
        /// True when no export in the list is preparing for streaming. It starts true, is
        /// recomputed from the whole list on each preparing update, and while it is false closing
        /// the window is refused.
        /// </summary>
        private bool _isStreamExportNotInPreparation = true;
        private string _streamingDisabledWhilePreparingToolTip;


        //Filtering
        private string _filterText;
        private bool _showClearFilterButton;
        /// <summary>
        /// Filter refreshes from both text changes and tag selection changes go through this one
        /// delayer, built with the 250 ms delay.
        /// </summary>
        private readonly ActionDelayer _filterDelayer = new ActionDelayer(_FILTER_DELAY);
        /// <summary>
        /// Although it is declared after the instance field that reads it, this static is
        /// initialized before any instance field initializer runs, so the delayer gets 250 ms and
        /// not a zero TimeSpan.
        /// </summary>
        private static readonly TimeSpan _FILTER_DELAY = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// Ids of the data sources that carry any selected tag. SelectedTagsChanged fills it and
        /// OnFilter checks each clip's data source Id against it.
        /// </summary>
        private readonly IList<string> _tagFilteredDataSources = new List<string>();
        private IEnumerable<CollapsedIXMERIATagsModel> _tags;
        /// <summary>
        /// Items chosen in the tag picker. Each change runs SelectedTagsChanged, which converts
        /// every item with ToString for the data source lookup.
        /// </summary>
        private readonly ObservableCollection<object> _selectedTags;
        private bool _hasFilter;
        /// <summary>
        /// Defaults to Continue, the first enum member, and is set to Cancel only by the OK command
        /// of a low-disk-space dialog.
        /// </summary>
        private ExportDownloadActions UserExportDownloadAction;
        #endregion

        #region Constructor
        /// <summary>
        /// The ExportManager argument supplies the three managers. Two tasks, the first load and
        /// the tag refresh, are started without being awaited, so the constructor returns before
        /// either finishes.
        /// </summary>
        public ExportArchiveWindowViewModel(IGlobalWindowManager globalWindowManager, ExportManager exportManager, ISecurityManager securityManager, IDispatcher dispatcher, IModalDialogService modalDialogService)
        {
            _exportDownloadManager = exportManager.ExportDownloadManager;
            _exportStreamingManager = exportManager.ExportStreamingManager;
            _exportSerenityManager = exportManager.ExportSerenityManager;
            _globalWindowManager = globalWindowManager;
            _securityManager = securityManager;
            _dispatcher = dispatcher;
            _modalDialogService = modalDialogService;

            //Initialize action commands
            TrashExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteTrashExportCommand);
            EditExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteEditExportCommand);
            AccessExportCommand = new AsyncDelegateCommand<object[]>(ExecuteAccessExportCommand);
            CancelDownloadExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteCancelDownloadExportCommand);
            CancelPrepareExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteCancelPrepareExportCommand);
            RetryExportCommand = new AsyncDelegateCommand<ExportedDataSetModel>(ExecuteRetryExportCommand);
            CancelExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteCancelExportCommand);
            ShowDownloadedExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteShowDownloadedExportCommand);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilterCommand);
            ClearFilterTextCommand = new RelayCommand(ExecuteClearFilterTextCommand);
            ViewTrashBinCommand = new RelayCommand(ExecuteViewTrashBinCommand);
            DeleteSelectedExportsCommand = new RelayCommand(ExecuteDeleteSelectedExportsCommand);
            DeleteAllFailedExportsCommand = new RelayCommand(ExecuteDeleteAllFailedExportsCommand);
            UpdateHasSelectedManageExportCommand = new RelayCommand(ExecuteUpdateHasSelectedManageExportCommand);

            //Initialize dialogs
            ConfirmationDialogViewModel = new ExportConfirmationDialogViewModel();
            ExportPasswordDialogViewModel = new ExportPasswordDialogViewModel();
            ExportEditDialogViewModel = new ExportEditDialogViewModel();

            // Registered on the static default messenger; Cleanup unregisters this instance, and
            // without it messages keep reaching the view model after its window closes.
            Messenger.Default.Register<RefreshExportArchiveListMessage>(this, ReceiveRefreshExportArchiveListMessage);
            Messenger.Default.Register<Messages.StreamingExportStatusMessage>(this, ReceiveStreamingExportStatusMessage);

            // ExportArchiveList is created by its property initializer before the constructor body
            // runs, so the wrapper and the view wrap the same live collection.
            _exportArchiveListThreadSafe = new ThreadSafeListWrapper<ExportedDataSetModel>(ExportArchiveList);

            // The default view is shared per collection, so the filter set here applies to every
            // binding that uses the default view of ExportArchiveList.
            ExportsView = (CollectionView)CollectionViewSource.GetDefaultView(ExportArchiveList);
            ExportsView.Filter = OnFilter;

            // Starts the first load without awaiting it; _currentLoadRequest is set before the
            // request's first await returns control.
            TaskExtensions.RunAsync(LoadExportArchiveList());

            _requestExportsTimer.Interval = TimeSpan.FromMilliseconds(EXPORT_REQUEST_TIMER_MS);
            _requestExportsTimer.Tick += RequestExportsTimer_Elapsed;
            // Setting IsEnabled starts the timer; a tick that comes while the first load is still
            // tracked returns without starting another.
            _requestExportsTimer.IsEnabled = true;

            _selectedTags = new ObservableCollection<object>();
            _selectedTags.CollectionChanged += SelectedTagsChanged;

            // Fetches the tag list in the background; Tags stays null until that completes.
            TaskExtensions.RunAsync(RefreshTags());

            ExportEditDialogViewModel.PropertyChanged += ExportEditDialogViewModel_PropertyChanged;
            ConfirmationDialogViewModel.PropertyChanged += ConfirmationDialogViewModel_PropertyChanged;
            // Gives IsButtonEnabled its first value from the two dialogs' current IsDisplayed
            // state.
            SetIsButtonEnabledState();
        }

        /// <summary>
        /// Only IsDisplayed changes matter; they recompute IsButtonEnabled, and every other
        /// property change of the dialog is ignored.
        /// </summary>
        private void ConfirmationDialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "IsDisplayed"))
            {
                SetIsButtonEnabledState();
            }
        }

        /// <summary>
        /// Same rule as the confirmation dialog handler: an IsDisplayed change on the edit dialog
        /// recomputes IsButtonEnabled.
        /// </summary>
        private void ExportEditDialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "IsDisplayed"))
            {
                SetIsButtonEnabledState();
            }
        }

        /// <summary>
        /// Buttons are enabled only when neither the confirmation nor the edit dialog is displayed;
        /// the password dialog does not affect this.
        /// </summary>
        private void SetIsButtonEnabledState()
        {
            if (ConfirmationDialogViewModel.IsDisplayed || ExportEditDialogViewModel.IsDisplayed)
            {
                IsButtonEnabled = false;
            }
            else
            {
                IsButtonEnabled = true;
            }
        }

        public ExportConfirmationDialogViewModel ConfirmationDialogViewModel
        {
            get { return _confirmationDialogViewModel; }
            set { Set(ref _confirmationDialogViewModel, value); }
        }

        public ExportPasswordDialogViewModel ExportPasswordDialogViewModel
        {
            get { return _exportPasswordDialogViewModel; }
            set { Set(ref _exportPasswordDialogViewModel, value); }
        }

        public ExportEditDialogViewModel ExportEditDialogViewModel
        {
            get { return _exportEditDialogViewModel; }
            set { Set(ref _exportEditDialogViewModel, value); }
        }

        public List<DownloadExportOption> DownloadExportOptions
        {
            get { return _downloadExportOptions; }
            set { Set(ref _downloadExportOptions, value); }
        }

        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set { Set(ref _isButtonEnabled, value); }
        }

        public bool HasSelectedManageExportPermission
        {
            get { return _hasSelectedManageExportPermission; }
            set { Set(ref _hasSelectedManageExportPermission, value); }
        }

        public bool HasFailedManageExportPermission
        {
            get { return _hasFailedManageExportPermission; }
            set { Set(ref _hasFailedManageExportPermission, value); }
        }

        public void UpdateHasSelectedManageExportPermission()
        {
            // Set HasSelectedManageExportPermission to false when:
            // 1) At least one of the selected exports doesn't have Manage Export permission, or
            // 2) No exports are selected
            // Set to true otherwise.
            var isPreparingExports = _exportArchiveListThreadSafe.Where(e => e.IsSelected && !e.HasManageExportPermission).ToList();
            var selectedExports = _exportArchiveListThreadSafe.Where(e => e.IsSelected && e.HasManageExportPermission).ToList();

            // isPreparingExports holds the selected exports that lack Manage Export permission.
            // Example: selections {A with permission, B without} put B in it, so the result is
            // false although A qualifies; {A, C} both with permission give true.
            if (isPreparingExports.Any())
            {
                HasSelectedManageExportPermission = false;
            }
            else if (selectedExports.Any())
            {
                HasSelectedManageExportPermission = true;
            }
            else
            {
                HasSelectedManageExportPermission = false;
            }
        }

        public void UpdateHasFailedManageExportPermission()
        {
            // Set HasFailedManageExportPermission to false when:
            // 1) No exports are failed, or
            // 2) At least one of the failed export doesn't have
            // Manage Export permission; set to true otherwise.
            
            var failedExports = _exportArchiveListThreadSafe.Where(e => e.Status == ExportStatus.Failed).ToList();

            // Example: failed exports {X with permission, Y without} give false; {X, Z} both with
            // permission give true; an empty failed list gives false.
            if(!failedExports.Any())
            {
                HasFailedManageExportPermission = false;
            }
            else if (failedExports.Any(e => !e.HasManageExportPermission))
            {
                HasFailedManageExportPermission = false;
            }
            else
            {
                HasFailedManageExportPermission = true;
            }
        }

        /// <summary>
        /// Reads ExportArchiveList itself rather than ExportsView, so selected rows that the
        /// current filter hides are included.
        /// </summary>
        private IList<ExportedDataSetModel> GetSelectedExports()
        {
            return ExportArchiveList.Where(e => e.IsSelected).ToList();
        }

        /// <summary>
        /// True while the tracked load runs; only the load that is still tracked when it ends
        /// clears it, so a cancelled older load cannot switch it off.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { Set(ref _isLoading, value); }
        }

        public bool StreamExportNotInPreparation
        {
            get { return _isStreamExportNotInPreparation; }
            set { Set(ref _isStreamExportNotInPreparation, value); }
        }

        /// <summary>
        /// Tooltip text formatted with the name of the export whose preparing state changed most
        /// recently.
        /// </summary>
        public string StreamingDisabledWhilePreparingToolTip
        {
            get { return _streamingDisabledWhilePreparingToolTip; }
            set { Set(ref _streamingDisabledWhilePreparingToolTip, value); }
        }

        /// <summary>
        /// Default view over ExportArchiveList with OnFilter installed; it is refreshed after
        /// loads, through the filter delayer and by the clear-filter command.
        /// </summary>
        public CollectionView ExportsView { get; }

        public ObservableCollection<ExportedDataSetModel> ExportArchiveList { get; } = new ObservableCollection<ExportedDataSetModel>();

        #region Filtering

        /// <summary>
        /// Setting this updates HasFilter and ShowClearFilterButton at once, raises the change
        /// itself, and leaves the view refresh to the delayer.
        /// </summary>
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // An unchanged value returns early, so no filter state, button or refresh work
                // happens; setting null twice is a no-op.
                if (_filterText == value)
                    return;

                _filterText = value;

                RefreshFilterState();

                // The clear button is hidden for null, for empty text and for text equal to the
                // bookmark list hint string.
                ShowClearFilterButton = !string.IsNullOrEmpty(_filterText) && !string.Equals(_filterText, PhoenixStrings.BookmarkListFilterHint);
                NotifyPropertyChanged("FilterText");
                // The view refresh runs through the delayer with the 250 ms delay rather than
                // directly for each change.
                _filterDelayer.Execute(() =>
                {
                    FilterCollection();
                });
            }
        }

        public bool ShowClearFilterButton
        {
            get { return _showClearFilterButton; }
            set
            {
                if (_showClearFilterButton == value)
                    return;

                _showClearFilterButton = value;
                NotifyPropertyChanged("ShowClearFilterButton");
            }
        }
        /// <summary>
        /// Assigned by RefreshTags when its fetch completes; the setter is private.
        /// </summary>
        public IEnumerable<CollapsedIXMERIATagsModel> Tags
        {
            get { return _tags; }
            private set { Set(ref _tags, value); }
        }

        /// <summary>
        /// Has no setter, so the same collection instance, with the CollectionChanged handler
        /// attached in the constructor, lives as long as the view model.
        /// </summary>
        public ObservableCollection<object> SelectedTags
        {
            get { return _selectedTags; }
        }

        /// <summary>
        /// Recomputed by RefreshFilterState after text changes and after each tag lookup completes.
        /// </summary>
        public bool HasFilter
        {
            get { return _hasFilter; }
            set
            {
                Set(ref _hasFilter, value);
            }
        }
        #endregion

        /// <summary>
        /// Set through ShowInfoMessage, which briefly sets null when the same text is shown again.
        /// </summary>
        public string InfoMessage
        {
            get { return _infoMessage; }
            set { Set(ref _infoMessage, value); }
        }

        #region Commands
        public RelayCommand<ExportedDataSetModel> TrashExportCommand
        {
            get;
            private set;
        }

        public RelayCommand<ExportedDataSetModel> EditExportCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Takes an object array holding the export and the content string of the chosen menu
        /// entry; ExecuteAccessExportCommand checks both and picks the action.
        /// </summary>
        public AsyncDelegateCommand<object[]> AccessExportCommand
        {
            get;
            private set;
        }

        public RelayCommand<ExportedDataSetModel> CancelDownloadExportCommand
        {
            get;
            private set;
        }

        public RelayCommand<ExportedDataSetModel> CancelPrepareExportCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Exposed as IAsyncCommand and backed by an AsyncDelegateCommand, so the retry task is
        /// awaited by the command.
        /// </summary>
        public IAsyncCommand<ExportedDataSetModel> RetryExportCommand
        {
            get;
            private set;
        }

        public RelayCommand<ExportedDataSetModel> CancelExportCommand
        {
            get;
            private set;
        }

        public RelayCommand<ExportedDataSetModel> ShowDownloadedExportCommand
        {
            get;
            private set;
        }

        public RelayCommand ClearFilterCommand
        {
            get;
            private set;
        }

        public RelayCommand ClearFilterTextCommand
        {
            get;
            private set;
        }

        public RelayCommand ViewTrashBinCommand
        {
            get;
            private set;
        }

        public RelayCommand DeleteSelectedExportsCommand
        {
            get;
            private set;
        }

        public RelayCommand DeleteAllFailedExportsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs both permission updates, the selected-exports check first and then the
        /// failed-exports check.
        /// </summary>
        public RelayCommand UpdateHasSelectedManageExportCommand
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Returns true exactly when the error dialog was shown, which happens while any export is
        /// preparing for streaming; otherwise nothing is shown and the result is false.
        /// </summary>
        public bool ShowPreparationInProgressCloseErrorDialogIfPreparing()
        {
            if(!StreamExportNotInPreparation)
            {
                _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.CannotCloseExportArchiveWindowTitle, PhoenixStrings.CannotCloseExportArchiveWindowContent, width: 300));
                return true;
            }

            return false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs one list load. Any load still in flight is cancelled first, so at most one request
        /// is tracked in _currentLoadRequest, and the view refresh and streaming flag update run
        /// only after the request completes.
        /// </summary>
        private async Task LoadExportArchiveList()
        {
            // Calls from the timer never reach this branch, since the tick returns while a load is
            // tracked; refresh messages and user actions do reach it and cancel the running load.
            if (_currentLoadRequest != null)
            {
                _currentLoadRequest.Cancel();
                _currentLoadRequest = null;
            }

            var request = new LoadExportArchiveListRequest(_exportSerenityManager, _exportArchiveListThreadSafe, false);
            _currentLoadRequest = request;

            IsLoading = true;
            try
            {
                await request.Execute();

                // refresh the logic again only if the drop down menu is not open
                if (!_exportArchiveListThreadSafe.Any(x => x.IsDropDownButtonOpen))
                {
                    ExportsView.Refresh();
                }
                // Look at the current player, set the proper export's IsStreaming appropriately
                if(_exportStreamingManager.IsExportPlayerRunning() && _exportStreamingManager.CurrentExport != null)
                {
                    // Marks the export held by the running player as streaming, looked up by the
                    // current export's Id, after the list has been reloaded.
                    UpdateExportIsStreaming(_exportStreamingManager.CurrentExport.Export.Id, true);
                }
            }
            catch (Exception e)
            {
                // Failures are only logged. The finally block still clears the tracked request, so
                // a later timer tick can start another load.
                Log.DebugException(e);
            }
            finally
            {
                // Cleared in finally, so a failed load does not stop the timer from starting the
                // next one; a load replaced by a newer one leaves the newer one's state alone.
                if (_currentLoadRequest == request)
                {
                    _currentLoadRequest = null;
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Returns while a load is tracked, so polling never overlaps or cancels a load.
        /// </summary>
        private void RequestExportsTimer_Elapsed(object sender, EventArgs e)
        {
            if (_currentLoadRequest != null)
                return;

            TaskExtensions.RunAsync(LoadExportArchiveList());
        }

        private void ReceiveRefreshExportArchiveListMessage(RefreshExportArchiveListMessage obj)
        {
            // Unlike the timer, a refresh message always starts a load, cancelling any that is
            // already running.
            TaskExtensions.RunAsync(LoadExportArchiveList());
        }

        /// <summary>
        /// Null messages are ignored. Preparing clears the warning and marks the export preparing;
        /// every other status first clears preparing and then maps to a warning and, for three
        /// statuses, to a streaming flag.
        /// </summary>
        private void ReceiveStreamingExportStatusMessage(StreamingExportStatusMessage obj)
        {
            if(obj != null)
            {
                // Example: Preparing followed by FailedToPrepare leaves the export not preparing
                // with the failed-in-preparation warning and its IsStreaming unchanged.
                if(obj.ExportStatus == StreamExportStatusValues.ExportPreparing)
                {
                    UpdateWarningMessage(obj.ExportId, string.Empty);
                    UpdateExportIsPreparing(obj.ExportId, true);
                }
                else
                {
                    // The messages below indicate anything that may have changed the preparation status should be displayed to the user.
                    // They have to be in an 'else' after the PREPARING check, because we don't want the preparation status to be switched off immediately after being set on.
                    UpdateExportIsPreparing(obj.ExportId, false);

                    // Each failure status sets its own warning text and leaves IsStreaming as it
                    // is; statuses not listed here only clear the preparing flag.
                    if(obj.ExportStatus == StreamExportStatusValues.ExportFailedToLoad)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportFailedToLoad);
                    }
                    else if(obj.ExportStatus == StreamExportStatusValues.ExportFailedToPrepare)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportFailedInPreparation);
                    }
                    else if(obj.ExportStatus == StreamExportStatusValues.ExportFailedPlayerInUse)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportFailedPlayerInUse);
                    }
                    else if(obj.ExportStatus == StreamExportStatusValues.ExportFailedPlayerUnavailable)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportFailedPlayerUnavailable);
                    }
                    else if (obj.ExportStatus == StreamExportStatusValues.ExportNotFound)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportNotFound);
                    }
                    else if (obj.ExportStatus == StreamExportStatusValues.ExportFailedDataUnretrievable)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportFailedDataUnretrievable);
                    }
                    else if(obj.ExportStatus == StreamExportStatusValues.ExportTempStorageFull)
                    {
                        UpdateWarningMessage(obj.ExportId, PhoenixStrings.ExportFailedTempStorageFull);
                    }
                    else if (obj.ExportStatus == StreamExportStatusValues.ExportStreamEnded)
                    {
                        // Stream end and cancel both clear the warning and the streaming flag,
                        // while loading clears the warning and sets streaming.
                        UpdateWarningMessage(obj.ExportId, string.Empty);
                        UpdateExportIsStreaming(obj.ExportId, false);
                    }
                    else if(obj.ExportStatus == StreamExportStatusValues.ExportLoading)
                    {
                        UpdateWarningMessage(obj.ExportId, string.Empty);
                        UpdateExportIsStreaming(obj.ExportId, true);
                    }
                    else if(obj.ExportStatus == StreamExportStatusValues.ExportCancelled)
                    {
                        UpdateWarningMessage(obj.ExportId, string.Empty);
                        UpdateExportIsStreaming(obj.ExportId, false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Looks the row up by export Id; Ids of exports not in the current list are ignored.
        /// </summary>
        private void UpdateExportIsStreaming(string exportId, bool isStreaming)
        {
            var exportModel = _exportArchiveListThreadSafe.FirstOrDefault(e => e.Export.Id == exportId);

            if(exportModel != null)
            {
                exportModel.IsStreaming = isStreaming;
            }
        }

        /// <summary>
        /// Besides the row flags, recomputes StreamExportNotInPreparation from the whole list. With
        /// exports A and B preparing, ending A still leaves the flag false until B ends too.
        /// </summary>
        private void UpdateExportIsPreparing(string exportId, bool isPreparing)
        {
            var exportModel = _exportArchiveListThreadSafe.FirstOrDefault(e => e.Export.Id == exportId);

            if(exportModel != null)
            {
                exportModel.IsPreparing = isPreparing;

                if(isPreparing)
                {
                    // DownloadInitiatedTime takes local time when preparation starts; ending
                    // preparation leaves it unchanged.
                    exportModel.DownloadInitiatedTime = DateTime.Now;
                    exportModel.PreparingStarted = true;
                    exportModel.PreparingCompleted = false;
                }
                else
                {
                    exportModel.PreparingStarted = false;
                    exportModel.PreparingCompleted = true;
                }
                
                // The tooltip takes this export's name whether preparation is starting or ending.
                UpdateStreamingDisabledWhilePreparingToolTip(exportModel.Name);

                // Any time we see an IsPreparing message, set our value to be the opposite of whether any exports are preparing
                // This is so that anything that could trigger an export preparation state will trigger this and hide/show the relevant buttons 
                if (_exportArchiveListThreadSafe.FirstOrDefault(e => e.IsPreparing) != null)
                {
                    StreamExportNotInPreparation = false;
                }
                else
                {
                    StreamExportNotInPreparation = true;
                }
            }
        }

        /// <summary>
        /// An empty string clears the row's warning; Ids not in the list are ignored.
        /// </summary>
        private void UpdateWarningMessage(string exportId, string msg)
        {
            var exportModel = _exportArchiveListThreadSafe.FirstOrDefault(e => e.Export.Id == exportId);

            if (exportModel != null)
            {
                exportModel.WarningMessage = msg;
            }
        }

        private void UpdateStreamingDisabledWhilePreparingToolTip(string exportName)
        {
            StreamingDisabledWhilePreparingToolTip = string.Format(PhoenixStrings.StreamingDisabledWhilePreparingToolTip, exportName);
        }

        /// <summary>
        /// The delete dialog's checkbox decides between trash and permanent deletion at the moment
        /// the user confirms.
        /// </summary>
        private void ExecuteTrashExportCommand(ExportedDataSetModel export)
        {
            // hasClip is true when the export has a non-empty ExportPath and is passed as the last
            // ShowDialog argument.
            bool hasClip = !export.ExportPath.IsNullOrEmpty();
            ConfirmationDialogViewModel.ShowDialog(string.Format(PhoenixStrings.DeleteExportConfirmationMessage, export.Name),
                async () =>
                {
                    bool result = false;
                    // Trash is judged by the response's success status, permanent deletion by the
                    // bool DeleteExportAsync returns; either failure shows one error dialog.
                    if (!ConfirmationDialogViewModel.ActionModifierCheckBoxIsChecked)
                    {
                        result = (await _exportSerenityManager.TrashExportAsync(export.Export)).IsSuccessStatusCode();
                    }
                    else
                    {
                        result = await _exportSerenityManager.DeleteExportAsync(export.Export);
                    }
                    if(!result)
                    {
                        _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.ExportDeleteFailed, width: 300));
                    }
                    // The list is reloaded whether or not the call succeeded, which cancels any
                    // load already running.
                    await LoadExportArchiveList();
                },
                null, PhoenixStrings.DeleteExportPermanentlyButton, hasClip);
        }

        /// <summary>
        /// The edit dialog receives the current name and returns the new one to the callback.
        /// </summary>
        private void ExecuteEditExportCommand(ExportedDataSetModel export)
        {
            ExportEditDialogViewModel.ShowDialog(export.Name, null, async(exportNewName) =>
            {
                // The name is changed on the model before the server call, and the reload
                // afterwards replaces the list with the server's data; the result of
                // EditExportAsync is not checked.
                export.Name = exportNewName;
                await _exportSerenityManager.EditExportAsync(export.Export);
                await LoadExportArchiveList();
            });
        }

        /// <summary>
        /// Opens the folder of the downloaded file in the shell; any exception on the way shows a
        /// dialog naming the folder and file instead.
        /// </summary>
        private void ExecuteShowDownloadedExportCommand(ExportedDataSetModel export)
        {
            bool directoryFound = false;
            FileInfo file = null;
            try
            {
                // FileInfo throws for a null, empty or malformed path, which lands in the catch
                // with file still null.
                file = new FileInfo(export.DownloadFilePath);
                // Process.Start throws when the folder no longer exists, leaving directoryFound
                // false and DownloadCompleted unchanged.
                Process.Start(file.Directory.FullName);
                export.DownloadCompleted = false;
                directoryFound = true;
            }
            catch (Exception ex)
            {
                //Log exception and show dialog
                Log.DebugException(ex);
            }

            if (!directoryFound)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(PhoenixStrings.ExportFileDirectoryNotFoundDialogText);
                sb.AppendLine("");
                // Shows the folder with a trailing backslash in bold followed by the file name
                // when FileInfo was built, or the raw DownloadFilePath in bold when it was not.
                sb.AppendLine(string.Format("<bold>{0}</bold>{1}", file != null ? file.Directory.FullName.IncludeTrailingBackslash() : export.DownloadFilePath, file != null ? file.Name : string.Empty));
                ErrorDialogViewModel vm = new ErrorDialogViewModel(PhoenixStrings.ExportFileDirectoryNotFoundDialogTitle, sb.ToString(), width: 500);
                _globalWindowManager.ShowErrorDialog(vm);
            }
        }

        /// <summary>
        /// Sums file lengths in the folder and in every folder below it. GetDirectories with
        /// AllDirectories already returns nested folders at every depth, so each file is counted
        /// once. A missing folder gives 0.
        /// </summary>
        private long GetDirectorySize(string directoryPath)
        {
            long size = 0;

            if (!Directory.Exists(directoryPath))
            {
                return size;
            }

            // Add file sizes.
            DirectoryInfo di = new DirectoryInfo(directoryPath);
            foreach (FileInfo fi in di.GetFiles())
            {
                size += fi.Length;
            }

            // Add Subdirectory sizes.
            foreach (string subDirectoryPath in Directory.GetDirectories(directoryPath, "*", SearchOption.AllDirectories))
            {
                DirectoryInfo subDir = new DirectoryInfo(subDirectoryPath);
                foreach (FileInfo fi in subDir.GetFiles())
                {
                    size += fi.Length;
                }
            }

            return size;
        }

        /// <summary>
        /// Opening with ReadWrite and FileShare.None fails with IOException while another handle is
        /// open, and that counts as locked; other exceptions such as access denial are not caught
        /// and reach the caller.
        /// </summary>
        protected virtual bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return false;
        }

        /// <summary>
        /// Requires exactly two parameters: an ExportedDataSetModel and a string. The string is the
        /// content of the chosen entry and is compared with resource strings. Password and stream
        /// return their tasks; downloads return a completed task after handing the work to a
        /// background worker.
        /// </summary>
        private Task ExecuteAccessExportCommand(object[] parameters)
        {
            Task taskResult = Task.CompletedTask;
            if (parameters.Length != 2 || !(parameters[0] is ExportedDataSetModel) || !(parameters[1] is string))
            {
                _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, null, PhoenixStrings.ExportDownloadFailed, width: 300));
                Log.Warn("There must be 2 parameters, first of type ExportedDataSetModel, and second of type ComboBoxItem.");
                return taskResult;
            }

            ExportedDataSetModel export = (ExportedDataSetModel)parameters[0];
            string contentValue = (string)parameters[1];

            // A content string matching none of the four entries does nothing and returns the
            // completed task.
            if (contentValue == PhoenixStrings.GetPasswordButtonContent)
            {
                taskResult = ExecuteGetPassword(export);
            }
            else if (contentValue == PhoenixStrings.DownloadButtonContent)
            {
                ExecuteDownloadExport(export, DownloadExportOption.DownloadExportOnly, 0);
            }
            else if (contentValue == PhoenixStrings.DownloadExportWithPlayerButtonContent)
            {
                ExecuteDownloadExportAndPlayer(export);
            }
            else if (contentValue == PhoenixStrings.StreamExportWithPlayerButtonContent)
            {
                taskResult = ExecuteStreamExport(export);
            }

            return taskResult;
        }

        /// <summary>
        /// Shows the password dialog only when GetPassword yields a non-null value; a null result
        /// shows nothing.
        /// </summary>
        private async Task ExecuteGetPassword(ExportedDataSetModel export)
        {
            var validatedPassword = await export.Export.GetPassword();

            if (validatedPassword != null)
            {
                ExportPasswordDialogViewModel.ShowDialog(validatedPassword, export.Name);
            }
        }

        /// <summary>
        /// Downloads the export together with the player. It fails with an error dialog if the
        /// player folder is missing or a player process is running, and otherwise passes the player
        /// folder size on to the disk space check.
        /// </summary>
        private void ExecuteDownloadExportAndPlayer(ExportedDataSetModel export)
        {
            var downloadExportOption = DownloadExportOption.DownloadExportWithPlayer;

            //Locate Video Xpert Player on computer
            string exportPlayerPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "VideoXpert Player");

            if (!Directory.Exists(exportPlayerPath))
            {
                //This cannot download an export player, because the path was not found
                var vm = new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, null, PhoenixStrings.UnableToDownloadExportPlayerErrorMessage, width: 300);
                _globalWindowManager.ShowErrorDialog(vm);
            }
            else
            {
                //Determine Video Xpert Player size
                long exportPlayerSizeInBytes = GetDirectorySize(exportPlayerPath);

                //Check that player is NOT running.
                var currentAppDomainExportPlayers = Process.GetProcessesByName("VideoXpert VxPlayer");
                // Any running process with the player's process name blocks the download with an
                // error instead of starting it.
                if (currentAppDomainExportPlayers != null && currentAppDomainExportPlayers.Length > 0)
                {
                    var vm = new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, null, PhoenixStrings.ExportPlayerInUseErrorMessage, width: 600);
                    _globalWindowManager.ShowErrorDialog(vm);
                }
                else
                {
                    ExecuteDownloadExport(export, downloadExportOption, exportPlayerSizeInBytes);
                }
            }
        }

        /// <summary>
        /// Asks for a target path, checks for a locked target and low free space on ready drives,
        /// and then queues the download on a BackgroundWorker. Cancelling the save dialog, a locked
        /// file or a cancelled low-space dialog returns before any download starts.
        /// </summary>
        private void ExecuteDownloadExport(ExportedDataSetModel export, DownloadExportOption downloadExportOption, long exportPlayerSizeInBytes)
        {
            string selectedFilePath = string.Empty;
            
            WinForms.SaveFileDialog saveFileDialog = new WinForms.SaveFileDialog();
            // Replace the invalid characters like \, /, :, *, ?, ", <, >, | for the file name
            saveFileDialog.FileName = Regex.Replace(export.Export.Name, "[\\\\/:*?\"<>|]", "-");
            saveFileDialog.Filter = "zip files (*.zip)|*.zip|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            var result = _modalDialogService.ShowModalDialog(saveFileDialog);

            if (result == WinForms.DialogResult.OK)
            {
                // Appends .zip when the chosen name lacks it, e.g. when the All files filter was
                // picked; the check is case-sensitive, so Clip.ZIP becomes Clip.ZIP.zip.
                if (!saveFileDialog.FileName.EndsWith(".zip"))
                {
                    saveFileDialog.FileName += ".zip";
                }

                selectedFilePath = saveFileDialog.FileName;
                FileInfo sfile = new FileInfo(saveFileDialog.FileName);

                // The root name, e.g. C:\, has the same form as DriveInfo.Name, so the loop below
                // can match the target drive by string.
                var selectedDrive = sfile.Directory.Root.Name;

                // Only an existing target is tested for a lock; a locked one shows an error and
                // stops the download.
                if (File.Exists(selectedFilePath))
                {
                    //Check file in use
                    bool fileIsLocked = IsFileLocked(sfile);

                    if (fileIsLocked)
                    {
                        //The file is locked, this cannot download. 
                        var vm = new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, null, PhoenixStrings.ExportClipFolderInUseErrorMessage, width: 600);
                        _globalWindowManager.ShowErrorDialog(vm);
                        return;
                    }
                }

                // Ready drives matching the target root are checked: fixed drives against
                // MinimumDiskSpaceToDownloadExport, removable and optical drives against
                // MinimumExternalDiskSpaceToDownloadExport; other drive types and network paths
                // are not checked.
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                foreach (DriveInfo d in allDrives)
                {
                    if (d.IsReady && d.Name == selectedDrive && d.DriveType == DriveType.Fixed)
                    {
                        // Free space minus export size minus player size must reach the setting;
                        // e.g. 10,000 free, a 4,000 export and a 1,000 player leave 5,000 for the
                        // comparison.
                        if ((d.TotalFreeSpace - export.Size - exportPlayerSizeInBytes) < Properties.Settings.Default.MinimumDiskSpaceToDownloadExport)
                        {
                            string message = string.Format(PhoenixStrings.ExportLowDiskSpaceMessage, d.Name);

                            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.LowDiskSpace, message,
                                new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() =>
                                    UserExportDownloadAction = ExportDownloadActions.Cancel)
                                )));

                            // The download stops here when UserExportDownloadAction reads Cancel,
                            // which the dialog's OK command sets.
                            if (UserExportDownloadAction == ExportDownloadActions.Cancel)
                                return;
                        }
                    }
                    else if (d.IsReady && d.Name == selectedDrive)
                    {
                        if (d.DriveType == DriveType.Removable || d.DriveType == DriveType.CDRom)
                        {
                            if ((d.TotalFreeSpace - export.Size - exportPlayerSizeInBytes) < Properties.Settings.Default.MinimumExternalDiskSpaceToDownloadExport)
                            {
                                string message = string.Format(PhoenixStrings.ExportLowDiskSpaceMessage, d.Name);

                                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.LowDiskSpace, message,
                                    new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() =>
                                        UserExportDownloadAction = ExportDownloadActions.Cancel)
                                    )));

                                if (UserExportDownloadAction == ExportDownloadActions.Cancel)
                                    return;
                            }
                        }
                    }
                }
                // Stored on the model only after every check has passed;
                // ExecuteShowDownloadedExportCommand later opens this path's folder.
                export.DownloadFilePath = selectedFilePath;
                export.GlobalWindowManager = _globalWindowManager;
            }
            else
            {
                return;
            }

            // Guards against an empty path before any background work is created.
            if (string.IsNullOrEmpty(selectedFilePath))
                return;
            
            // The request is handed to a BackgroundWorker, so this method returns before the
            // download runs; no progress or completion handlers are attached here.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;

            // DoWork casts the argument back to the request and calls DownloadExportAsync on the
            // worker thread without awaiting it.
            worker.DoWork += (sender, e) => { var request = (DownloadExportRequest)e.Argument; _exportDownloadManager.DownloadExportAsync(request); };

            DownloadExportRequest downloadExportRequest = new DownloadExportRequest(selectedFilePath, export, downloadExportOption);
            worker.RunWorkerAsync(downloadExportRequest);
        }

        /// <summary>
        /// Builds a stream request from the export and returns the streaming manager's task for the
        /// command to await.
        /// </summary>
        private Task ExecuteStreamExport(ExportedDataSetModel export)
        {
            return _exportStreamingManager.StreamExport(new StreamExportRequest(export));
        }

        /// <summary>
        /// Offers cancel only when the model has a cancellation token; confirming calls Cancel on
        /// it and returns a completed task.
        /// </summary>
        private void ExecuteCancelDownloadExportCommand(ExportedDataSetModel export)
        {
            if (export.CancellationToken != null)
            {
                ConfirmationDialogViewModel.ShowDialog(string.Format(PhoenixStrings.CancelDownloadingExportConfirmationMessage, export.Name),
                    () => { export.CancellationToken.Cancel(); return Task.CompletedTask; });
            }
        }

        /// <summary>
        /// Confirming sets CancelPrepare on the model and nothing else.
        /// </summary>
        private void ExecuteCancelPrepareExportCommand(ExportedDataSetModel export)
        {
            ConfirmationDialogViewModel.ShowDialog(string.Format(PhoenixStrings.CancelPreparingExportConfirmationMessage, export.Name),
                () => { export.CancelPrepare = true; return Task.CompletedTask; });
        }

        /// <summary>
        /// Disables the buttons while the retry runs, then restores them through
        /// SetIsButtonEnabledState, which keeps them off if a dialog is displayed. Exports with an
        /// ExportPath run a quick export again; others are retried as a playlist, and a false
        /// result shows an info message.
        /// </summary>
        private async Task ExecuteRetryExportCommand(ExportedDataSetModel export)
        {
            IsButtonEnabled = false;
            try
            {
                if (!export.ExportPath.IsNullOrWhitespace())
                {
                    await QuickExportHelper.ExecuteQuickExport(_globalWindowManager, _securityManager, _dispatcher, export);
                }
                else if (!await _exportSerenityManager.RetryExportPlaylist(export))
                {
                    ShowInfoMessage(PhoenixStrings.ExportRetryFailedMessage);
                }
            }
            finally
            {
                SetIsButtonEnabledState();
            }
        }

        /// <summary>
        /// For now just displays the specified info message in the UI.
        /// </summary>
        /// <param name="msg"></param>
        private void ShowInfoMessage(string msg)
        {
            // Example: showing the same retry failure twice sets null first, so the second call
            // still raises a change for the same text.
            if (msg.HasValue() && string.Equals(InfoMessage, msg))
            {
                InfoMessage = null; // need to change the info message to trigger binding updates
            }
            InfoMessage = msg;
        }

        /// <summary>
        /// Cancelling an export deletes it permanently without a trash option, ignores the delete
        /// result and then reloads.
        /// </summary>
        private void ExecuteCancelExportCommand(ExportedDataSetModel export)
        {
            ConfirmationDialogViewModel.ShowDialog(string.Format(PhoenixStrings.CancelExportConfirmationMessage, export.Name),
                async () =>
                {
                    await _exportSerenityManager.DeleteExportAsync(export.Export);
                    await LoadExportArchiveList();
                });
        }

        private void ExecuteViewTrashBinCommand()
        {
            _globalWindowManager.ShowExportsTrashBinWindow();
        }

        private void ExecuteDeleteAllFailedExportsCommand()
        {
            // Get all the failed exports on this page
            var failedExports = _exportArchiveListThreadSafe.Where(e => e.Status == ExportStatus.Failed).ToList();
            
            // Return early if there are no failed exports
            if (!failedExports.Any())
            {
                return;
            }

            // failedExports was taken from the list before the dialog opened, so the callback acts
            // on those rows even if a reload changes the list meanwhile.
            ConfirmationDialogViewModel.ShowDialog(PhoenixStrings.DeleteAllFailedExportsConfirmationMessage,
                async () =>
                {
                    var displayError = false;
                    if (!ConfirmationDialogViewModel.ActionModifierCheckBoxIsChecked)
                    {
                        foreach(var item in failedExports)
                        {
                            if(!(await _exportSerenityManager.TrashExportAsync(item.Export)).IsSuccessStatusCode())
                            {
                                displayError = true;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in failedExports)
                        {
                            if (!await _exportSerenityManager.DeleteExportAsync(item.Export))
                            {
                                displayError = true;
                            }
                        }
                    }

                    // The loops continue past failures, and one error dialog is shown after them
                    // if any item failed.
                    if (displayError)
                    {
                        _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.ExportDeleteFailed, width: 300));
                    }
                    await LoadExportArchiveList();
                },
                null, PhoenixStrings.DeleteExportPermanentlyButton);
        }

        private void ExecuteUpdateHasSelectedManageExportCommand()
        {
            UpdateHasSelectedManageExportPermission();
            UpdateHasFailedManageExportPermission();
        }

        /// <summary>
        /// Snapshots the selected rows before the dialog opens; rows hidden by the filter are
        /// included because GetSelectedExports reads the source list.
        /// </summary>
        private void ExecuteDeleteSelectedExportsCommand()
        {
            IList<ExportedDataSetModel> selectedExports = GetSelectedExports();
            if (selectedExports == null || !selectedExports.Any())
            {
                return;
            }

            // True when any selected export has an ExportPath, and passed as the last ShowDialog
            // argument as in the single delete.
            var hasClip = selectedExports.Any(exp => !exp.ExportPath.IsNullOrEmpty());

            ConfirmationDialogViewModel.ShowDialog(PhoenixStrings.DeleteSelectedExportsConfirmationMessage,
                async () =>
                {
                    var displayError = false;
                    if (!ConfirmationDialogViewModel.ActionModifierCheckBoxIsChecked)
                    {
                        foreach(var item in selectedExports)
                        {
                            if (!(await _exportSerenityManager.TrashExportAsync(item.Export)).IsSuccessStatusCode())
                            {
                                displayError = true;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in selectedExports)
                        {
                            if(!await _exportSerenityManager.DeleteExportAsync(item.Export))
                            {
                                displayError = true;
                            }
                        }
                    }

                    if (displayError)
                    {
                        _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.ExportDeleteFailed, width: 300));
                    }
                    await LoadExportArchiveList();
                },
                null, PhoenixStrings.DeleteExportPermanentlyButton, hasClip);
        }

        /// <summary>
        /// Performs a cleanup of this <see cref="ViewModelBase"/> by stopping the refresh timer(only if it is running), and unregistering from Messenger.
        /// </summary>
        public override void Cleanup()
        {
            // Unregisters every messenger registration of this instance first, so no refresh or
            // streaming message reaches it during teardown.
            Messenger.Default.Unregister(this);

            // we need to cleanup all the resources/viewmodels...              
            if (_requestExportsTimer != null)
            {
                _requestExportsTimer.Stop();
                _requestExportsTimer.IsEnabled = false;
                // Nulling the field makes a repeated Cleanup call skip this block.
                _requestExportsTimer = null;
            }

            if (ExportEditDialogViewModel != null)
            {
                ExportEditDialogViewModel.PropertyChanged -= ExportEditDialogViewModel_PropertyChanged;
            }

            if (ConfirmationDialogViewModel != null)
            {
                ConfirmationDialogViewModel.PropertyChanged -= ConfirmationDialogViewModel_PropertyChanged;
            }

            base.Cleanup();
        }

        #region Filtering Items

        private void FilterCollection()
        {
            ExportsView.Refresh();
        }

        /// <summary>
        /// An item is shown when it passes both the tag filter and the text filter. With tags
        /// selected, at least one clip's data source Id must be in the Id list. For text, empty or
        /// hint text passes; otherwise the text must occur, ignoring case, in the name, the owner,
        /// a clip's camera name or a camera number. Example: text 12 matches a clip with camera
        /// number 112.
        /// </summary>
        private bool OnFilter(object item)
        {
            var model = item as ExportedDataSetModel;
            if(model == null)
            {
                // Items that are not export models are always shown.
                return true;
            }

            // Select is lazy, so each loop below enumerates the clips again.
            var dataSources = model.Export.ExportClips.Select(clip => new { CameraName = clip.DataSourceName, CameraNumber = clip.DataSourceNumber, CameraId = clip.DataSourceId } );

            // check whether it matches tag filters
            if (dataSources != null)
            {
                // An export with no clips leaves anyMatch false, so it is hidden whenever any tag
                // is selected.
                var anyMatch = false;

                foreach (var ds in dataSources)
                {
                    if (SelectedTags.Count > 0 && _tagFilteredDataSources.Contains(ds.CameraId))
                    {
                        anyMatch = true;
                        break;
                    }
                }

                // no match at all
                if (SelectedTags.Count > 0 && !anyMatch)
                {
                    return false;
                }
            }

            // Text equal to the export archive hint string counts as no text filter.
            if (FilterText.IsNullOrEmpty() || FilterText.Equals(PhoenixStrings.ExportArchiveFilterHint))
            {
                return true;
            }

            StringComparison comparer = StringComparison.CurrentCultureIgnoreCase;

            if (!string.IsNullOrEmpty(model.Name) && model.Name.IndexOf(_filterText, comparer) >= 0)
                return true;

            if (!string.IsNullOrEmpty(model.OwnerFriendlyName) && model.OwnerFriendlyName.IndexOf(_filterText, comparer) >= 0)
                return true;

            if (dataSources != null)
            {
                foreach (var ds in dataSources)
                {
                    if (!string.IsNullOrEmpty(ds.CameraName) && ds.CameraName.IndexOf(_filterText, comparer) >= 0)
                        return true;

                    if (ds.CameraNumber != null)
                    {
                        // Camera numbers are compared as their decimal text; entries without a
                        // number are skipped.
                        if (ds.CameraNumber.Value.ToString().IndexOf(_filterText, comparer) >= 0)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps only tags that are public or marked IsOwner, collapses them through TagsProvider
        /// and publishes the result through Tags.
        /// </summary>
        private async Task RefreshTags()
        {
            var tagsInRepository = (await _securityManager.Repository.Tags.GetAll())
                .Select(serTag => new IXMERIATagModel(serTag))
                .ToList()
                .Where(t => t.IsPublic || t.IsOwner);

            var filteredTags = tagsInRepository.ToList();

            var collapsedTags = TagsProvider.CollapseTags(filteredTags).ToList();

            Tags = collapsedTags;

        }

        /// <summary>
        /// Each selection change queues one job on the delayer. The job clears the Id list, fetches
        /// the data sources for all selected tags, stores their IDs, then refreshes the view and
        /// HasFilter. With no tags selected the list stays empty, which OnFilter treats as no tag
        /// filter.
        /// </summary>
        private void SelectedTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _filterDelayer.Execute(async () =>
            {
                _tagFilteredDataSources.Clear();
                if (SelectedTags.Count > 0)
                {
                    var ds = await _securityManager.Repository.DataSources.GetDataSourcesByTagAsync(SelectedTags.Select(t => t.ToString()).ToList(), true);
                    _tagFilteredDataSources.AddRange(ds.Select(item => item.ID));
                }
                FilterCollection();
                RefreshFilterState();
            });
        }

        #endregion

        /// <summary>
        /// Setting FilterText to null runs its setter unless it is already null, and clearing
        /// SelectedTags queues a tag job; the direct refresh applies the text change at once
        /// instead of waiting for the delayer.
        /// </summary>
        private void ExecuteClearFilterCommand()
        {
            FilterText = null;
            SelectedTags.Clear();

            FilterCollection();
        }

        /// <summary>
        /// Clears only the text; selected tags stay in effect.
        /// </summary>
        private void ExecuteClearFilterTextCommand()
        {
            FilterText = null;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, HasFilter is true when the text is non-empty
        /// and not the hint, or when at least one tag is selected.
        /// </summary>
        private void RefreshFilterState()
        {
            HasFilter = !string.IsNullOrEmpty(FilterText) && FilterText != PhoenixStrings.ExportArchiveFilterHint
                        || SelectedTags != null && SelectedTags.Count() > 0;
        }
        #endregion
    }
}
