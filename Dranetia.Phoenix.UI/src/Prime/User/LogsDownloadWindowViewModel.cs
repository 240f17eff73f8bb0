/*
 * Drives a dialog that gathers client logs, and optionally server logs, into one zip file at a
 * path the user can pick. OkCommand starts the run. In single-site mode with server logs wanted,
 * it asks the first connected system for a log. It then polls that log on the scheduler until the
 * log reports completion or the poll limit is reached, and after that GetLogsNow downloads it and
 * zips everything. Otherwise the zip is made at once. GatheringLogs disables OkCommand while a run
 * is in progress, and Cancel, called when the window closes, signals the shared cancellation
 * source that polling and downloads check.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Common.Extensions;
using GalaSoft.MvvmLight.Command;
using System.Threading;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class LogsDownloadWindowViewModel : SeViewModelBase
    {
        /// <summary>
        /// Default output folder: the machine-wide application data folder plus a "Dranetia"
        /// subfolder. The constructor joins it with the helper's default file name.
        /// </summary>
        public static readonly string CommonAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia");
        private const int POLL_SECONDS = 5;
        private const int MAX_POLLING_SECONDS = 35;
        private readonly ICommonGlobalWindowManager _globalWindowManager;
        private readonly IScheduler _scheduler;
        private readonly LogToSupportHelper _logToSupportHelper;
        private readonly IModalDialogService _modalDialogService;
        private readonly ISecurityManager _securityManager;
        private static readonly TimeSpan POLL_INTERVAL = TimeSpan.FromSeconds(POLL_SECONDS);
        /// <summary>
        /// Number of poll ticks allowed before giving up on the server log, computed in the
        /// constructor as 35 / 5 = 7.
        /// </summary>
        private readonly int _maxPollCount;
        private ICloseable _closeable;
        /// <summary>
        /// Shared by Cancel, Poll and GetLogsNow. Once Cancel has disposed it, reading its Token
        /// throws ObjectDisposedException, while IsCancellationRequested can still be read.
        /// </summary>
        private readonly CancellationTokenSource _cancelTokenSource = new CancellationTokenSource();
        private ISerSystem _pollingSystem;
        private DateTime _logRequestedDateTime;
        private int _pollCount;
        /// <summary>
        /// Starts as an empty disposable so that StopPolling can dispose it safely before any
        /// polling has begun.
        /// </summary>
        private IDisposable _pollSubscription = Disposable.Empty;
        private bool _gatheringLogs;
        private bool _includeServerLogs;
        private string _zippedSupportFileNamePath;
        private bool _isSsaMode;

        public LogsDownloadWindowViewModel(ICommonGlobalWindowManager globalWindowManager, LogToSupportHelper logToSupportHelper, ISecurityManager securityManager, bool useMultipleSites, IScheduler scheduler, IModalDialogService modalDialogService)
        {
            _globalWindowManager = globalWindowManager;
            _logToSupportHelper = logToSupportHelper;
            _securityManager = securityManager;
            _scheduler = scheduler;
            _modalDialogService = modalDialogService;

            OkCommand = new RelayCommand<ICloseable>(ExecuteOkCommand, CanExecuteOkCommand);
            GetFileNameCommand = new RelayCommand(ExecuteGetFileNameCommand);

            var supportLogsFileName = _logToSupportHelper.GetDefaultSupportLogsFileName();

            ZippedSupportFileNamePath = Path.Combine(CommonAppDataFolder, supportLogsFileName);
            // Single-site mode is the inverse of useMultipleSites, and server logs are only
            // requested in this mode.
            IsSsaMode = !useMultipleSites;

            _maxPollCount = MAX_POLLING_SECONDS / POLL_SECONDS;
        }

        private void GetFileName(string zippedLogFile)
        {
            // The dialog opens in the current path's folder with its file name filled in and the
            // zip filter selected. OverwritePrompt is off, so picking an existing file gives no
            // warning.
            var saveDialog = new System.Windows.Forms.SaveFileDialog
            {
                FileName = Path.GetFileName(zippedLogFile),
                OverwritePrompt = false,
                InitialDirectory = Path.GetDirectoryName(zippedLogFile),
                Filter = "zip files (*.zip)|*.zip|gzip files (*.gz)|*.gz|All files (*.*)|*.*",
                FilterIndex = 1,
                RestoreDirectory = true
            };

            // Only an OK result changes the path; cancelling the dialog keeps the previous one.
            var result = _modalDialogService.ShowModalDialog(saveDialog);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ZippedSupportFileNamePath = saveDialog.FileName;
            }
        }

        private void ExecuteGetFileNameCommand()
        {
            GetFileName(ZippedSupportFileNamePath);
        }

        private bool CanExecuteOkCommand(ICloseable closeable)
        {
            // Blocks a second run from starting on top of the first one; the GatheringLogs setter
            // raises CanExecuteChanged so the button state follows the flag.
            return !GatheringLogs;
        }

        public void Cancel()
        {
            // Called from the window's OnClosing. Pending polls see IsCancellationRequested and
            // stop, and downloads that hold the token are asked to stop.
            _cancelTokenSource.Cancel();
            _cancelTokenSource.Dispose();
        }

        /// <summary>
        /// This is async void, so exceptions must be caught here. The catch only covers the log
        /// request and the immediate zip, because polling goes on from the scheduler after this
        /// method returns.
        /// </summary>
        private async void ExecuteOkCommand(ICloseable closeable)
        {
            GatheringLogs = true;
            _closeable = closeable;
            ISerLog serLog = null;
            try
            {
                //initialize the support log stuff and get IXMERIA logs
                _logToSupportHelper.ClearServerLogs();
                // Server logs are only requested from a server in single-site mode. With
                // IncludeServerLogs set in multi-site mode, GetLogsNow logs an error for the
                // missing server log but still zips the client logs.
                if (IncludeServerLogs && IsSsaMode)
                {
                    //Select primary system. This system will be used to request logs.
                    var systems = _securityManager.Repository.ConnectionStore.GetConnectedSystems();
                    // The first connected system is used. With none connected, no request is made
                    // and the flow falls through to zipping at once.
                    _pollingSystem = systems.FirstOrDefault();
                    if (_pollingSystem != null)
                    {
                        //Poll for server logs. We will wait until after the server writes the log file to UserLogs folder before gathering the log files and zipping them 
                        _logRequestedDateTime = DateTime.UtcNow;
                        serLog = await _logToSupportHelper.RequestSystemLogs(_pollingSystem);
                        // A null result from the request also falls through to zipping at once
                        // below.
                        if (serLog != null)
                            StartPolling(serLog);
                    }
                }

                //All other log files are immediately written to UserLogs. We only poll on server logs because it is time intensive for the server.
                if (serLog == null)
                    await GetLogsNow(serLog);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.LogsErrorTitle, PhoenixStrings.LogsErrorText, new DialogButtonCancel(PhoenixStrings.CloseButton)));
                // Resets the flag and closes the window here, because a failure before GetLogsNow
                // means its finally block never ran.
                GatheringLogs = false;
                _closeable?.Close();
            }
        }

        /// <summary>
        /// Whatever happens, the finally block clears GatheringLogs and closes the window. Failures
        /// here are logged and, unless the window was closed, shown to the user in an error dialog.
        /// </summary>
        private async Task GetLogsNow(ISerLog serLog)
        {
            try
            {
                // If Cancel has already disposed the source, this throws; the catch then sees that
                // cancellation was requested and shows no dialog.
                var cancelToken = _cancelTokenSource.Token;

                if (IncludeServerLogs)
                {
                    //Download Ixmeria logs.
                    var ixmeriaPath = string.Empty;
                    // Only a log obtained through polling is downloaded. Without one the path
                    // stays empty and an error is logged, but zipping still goes on.
                    if (serLog != null)
                        ixmeriaPath = await _logToSupportHelper.GetSystemLogs(_pollingSystem, serLog, cancelToken);

                    if (string.IsNullOrEmpty(ixmeriaPath))
                        Log.Error("Error getting server logs");
                }

                //Supplement current client user logs with Archived client user logs, Player logs, etc.
                //Zip all of these together and wait to write the decorated log file until after the logs were zipped.
                //Prior to zipping wait until after the file has been written.
                await _logToSupportHelper.ZipAllLogFiles(ZippedSupportFileNamePath, cancelToken);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                // A run ended by closing the window lands here without an error dialog, since the
                // user has already left.
                if (!_cancelTokenSource.IsCancellationRequested)
                    _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.LogsErrorTitle, PhoenixStrings.LogsErrorText, new DialogButtonCancel(PhoenixStrings.CloseButton)));
            }
            finally
            {
                // Runs on success, failure and cancellation, so OK is enabled again and the window
                // closes after every run that reaches this point.
                GatheringLogs = false;
                _closeable?.Close();
            }
        }

        private void StartPolling(ISerLog serLog)
        {
            // The counter is reset before subscribing so the limit counts from the first tick;
            // StopPolling drops any earlier subscription first.
            _pollCount = 0;
            StopPolling();
            // SchedulePeriodic fires Poll first after one interval and then every 5 seconds until
            // the subscription is disposed.
            _pollSubscription = _scheduler.SchedulePeriodic(POLL_INTERVAL, () => Poll(serLog));
        }

        private async void Poll(ISerLog serLog)
        {
            try
            {
                if (_cancelTokenSource.IsCancellationRequested)
                {
                    StopPolling();
                }
                else
                {
                    // Trace: _pollCount is 0 on the first tick and goes up in the finally block.
                    // Ticks 1 to 7 refresh the log, and the 8th tick, where the count is 7, gives
                    // up about 40 seconds after polling started.
                    if (_pollCount >= _maxPollCount)
                    {
                        // We polled and the log didn't come yet, stop and just download other logs
                        await EndPolling(serLog);
                    }
                    else
                    {
                        // The log counts as finished once its Completed value is later than
                        // DateTime.MinValue after the refresh.
                        await serLog.Refresh();

                        // Log files get written to the primary session after the rest are. We have to wait until it is written to get all logs.
                        if (serLog.Completed > DateTime.MinValue)
                        {
                            await EndPolling(serLog);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.DebugException(exception);
                // Any polling error stops the wait, and whatever logs are available are still
                // zipped.
                await EndPolling(serLog);
            }
            finally
            {
                // Every tick counts toward the limit, including failed ones.
                _pollCount++;
            }
        }

        private async Task EndPolling(ISerLog serLog)
        {
            StopPolling();
            // Polling is stopped before the download so that no later tick starts another
            // GetLogsNow.
            await GetLogsNow(serLog);
        }

        private void StopPolling()
        {
            _pollSubscription.Dispose();
        }

        public RelayCommand<ICloseable> OkCommand { get; private set; }

        public RelayCommand GetFileNameCommand { get; private set; }

        public bool GatheringLogs
        {
            get { return _gatheringLogs; }
            set
            {
                Set(ref _gatheringLogs, value, false);
                // OK's enabled state depends on this flag, so the command is told to ask
                // CanExecuteOkCommand again on every change.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IncludeServerLogs
        {
            get { return _includeServerLogs; }
            set { Set(ref _includeServerLogs, value, false); }
        }

        public string ZippedSupportFileNamePath
        {
            get { return _zippedSupportFileNamePath; }
            set { Set(ref _zippedSupportFileNamePath, value, false); }
        }

        public bool IsSsaMode
        {
            get { return _isSsaMode; }
            set { Set(ref _isSsaMode, value, false); }
        }
    }
}
