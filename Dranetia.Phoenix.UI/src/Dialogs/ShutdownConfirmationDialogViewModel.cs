using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Util.Shutdown;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// View model for the ShutdownConfirmationDialog
    /// </summary>
    public class ShutdownConfirmationDialogViewModel : CommonViewModelBase
    {
        private readonly IShutdownManager _shutdownManager;
        private readonly ExportManager _exportManager;
        private readonly IWorkspaceManager _workspaceManager;
        private ICloseable _delayedCloseable;
        private bool _isShutdownInProgress;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShutdownConfirmationDialogViewModel"/> class.
        /// </summary>
        /// <param name="shutdownManager">The shutdown manager.</param>
        /// <param name="exportManager">The export manager</param>
        /// <param name="workspaceManager">The workspace manager.</param>
        /// <param name="confirmationText">The confirmation text.</param>
        public ShutdownConfirmationDialogViewModel(IShutdownManager shutdownManager, ExportManager exportManager, IWorkspaceManager workspaceManager, string confirmationText)
        {
            _shutdownManager = shutdownManager;
            _exportManager = exportManager;
            _workspaceManager = workspaceManager;
            ConfirmationText = confirmationText;
            ExitCommand = new AsyncDelegateCommand<ICloseable>(ExecuteExitCommand, CanExecuteExitCommand);
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand, CanExecuteCancelCommand);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            // Delayed closeable is the window, this is just a reference to close the window when it's passed to the exit function
            _delayedCloseable = null;
        }

        /// <summary>
        /// Detrmines if the shutdown can be canceled
        /// </summary>
        /// <param name="window">The current window for closing</param>
        /// <returns>if the command is executable based this providing a ICloseable</returns>
        private bool CanExecuteCancelCommand(ICloseable window)
        {
            // If there is a shutdown in progress, we cannot cancel
            return !IsShutdownInProgress;
        }

        /// <summary>
        /// Executes the cancel command.
        /// </summary>
        /// <param name="window">The window.</param>
        private void ExecuteCancelCommand(ICloseable window)
        {
            window?.Close();
        }

        /// <summary>
        /// Determines if the exit command can be executed
        /// </summary>
        /// <param name="window">The windows closeable</param>
        /// <returns>if the command is executable based this providing a ICloseable</returns>
        private bool CanExecuteExitCommand(ICloseable window)
        {
            // If there is a shutdown in progress, we cannot exit
            return !IsShutdownInProgress;
        }

        /// <summary>
        /// Executes the exit command.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns>A Task.</returns>
        private async Task ExecuteExitCommand(ICloseable window)
        {
            // Set first so CanExecute on both commands turns false, and a second click cannot
            // start another shutdown while this one awaits.
            IsShutdownInProgress = true;
            // Kept so the timer can close the window later; Cleanup clears it, and after that the
            // timer tick closes nothing.
            _delayedCloseable = window;

            // Confirmation window will close in 15 seconds
            StartAlternativeWindowExit();

            // Called after close, after saving the workspace if no shutdown tasks are pending
            bool requestSaveWorkspace = false;

            // Downloads are cancelled before the pending-task count is read, so that count
            // reflects the state after cancellation.
            CancelAllDownloadingExports();

            // With no pending tasks the workspace is saved here, before the exit request;
            // otherwise saving is handed to the shutdown manager through the flag.
            if (_shutdownManager.PendingTasksCount == 0)
            {
                await _workspaceManager.SaveCurrentWorkspaceAsync();
            }
            else
            {
                requestSaveWorkspace = true;
            }

            // Runs whether or not the save happened here; the flag tells the shutdown manager
            // whether it still has to save.
            _shutdownManager.RequestExitApplication(requestSaveWorkspace);
        }

        private void CancelAllDownloadingExports()
        {
            // ExportDownloadManager may be null, in which case nothing is cancelled.
            _exportManager.ExportDownloadManager?.CancelAllDownloadingExports();
        }

        /// <summary>
        /// Gets if the shutdown is in progress
        /// </summary>
        public bool IsShutdownInProgress
        {
            get => _isShutdownInProgress;
            set => Set(ref _isShutdownInProgress, value);
        }

        /// <summary>
        /// Gets the confirmation text.
        /// </summary>
        public string ConfirmationText { get; }

        /// <summary>
        /// Gets the exit command
        /// </summary>
        public IAsyncCommand ExitCommand { get; }

        /// <summary>
        /// Gets the cancel command
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Start a timer to exit in case we can't exit now
        /// </summary>
        private void StartAlternativeWindowExit()
        {
            // The timer runs on the dispatcher thread and is not stored; only the tick handler
            // stops it and detaches.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(15) };
            timer.Tick += TimerTick;
            timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Only a DispatcherTimer sender is handled; any other sender leaves the timer running.
            if (!(sender is DispatcherTimer currentTimer))
            {
                return;
            }

            // Stopped and unsubscribed so the dialog is closed only once and the handler does not
            // keep this view model reachable.
            currentTimer.Stop();
            currentTimer.Tick -= TimerTick;
            CloseDialog();
        }

        private void CloseDialog()
        {
            // Clearing the reference after closing makes a later call a no-op.
            _delayedCloseable?.Close();
            _delayedCloseable = null;
        }
    }
}
