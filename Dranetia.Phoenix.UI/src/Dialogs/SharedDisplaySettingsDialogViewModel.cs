/*
 * View model for the shared-display settings dialog, which returns on its own after a 30-second
 * countdown. A periodic one-second action decrements returnCount and refreshes the countdown text.
 * At zero it calls Cleanup, which sets IsDialogOpened to false (the value the dialog's code-behind
 * closes on) and disposes the periodic action. Local admin login, exit, About and Cancel each end
 * in Cleanup as well, so every path stops the countdown the same way.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// view model for SharedDisplaySettingsDialog
    /// </summary>
    public class SharedDisplaySettingsDialogViewModel : SeViewModelBase
    {
        /// <summary>
        /// Countdown length in one-second ticks.
        /// </summary>
        private const int RETURN_COUNT_START = 30;

        private int returnCount;
        /// <summary>
        /// Starts as an empty disposable so disposing it is harmless before the schedule is
        /// assigned.
        /// </summary>
        private IDisposable _scheduledAction = Disposable.Empty;
        private readonly IScheduler _scheduler;
        private string _localAdminUsername;
        private readonly ILoginManager _loginManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISharedDisplayApplicationLifecycle _sharedDisplayAppLifecycle;
        private string _returningToSharedDisplayModeCountdownText;
        private readonly IMessenger _messenger;
        private readonly IShutdownManager _shutdownManager;

        /// <summary>
        /// gets the LocalLoginCommand
        /// </summary>
        public RelayCommand<IHaveMaskedText> LocalLoginCommand { get; private set; }

        /// <summary>
        /// gets the ExitApplicationCommand
        /// </summary>
        public RelayCommand ExitApplicationCommand { get; private set; }

        /// <summary>
        /// gets the AboutVxOpsCenterCommand
        /// </summary>
        public RelayCommand AboutVxOpsCenterCommand { get; }

        /// <summary>
        /// gets the CancelCommand
        /// </summary>
        public RelayCommand CancelCommand { get; }

        /// <summary>
        /// constructor
        /// </summary>
        public SharedDisplaySettingsDialogViewModel(ILoginManager loginManager,
            IGlobalWindowManager globalWindowMangager,
            ISchedulerFactory schedulerFactory,
            ISharedDisplayApplicationLifecycle sharedDisplayAppLifecycle,
            IMessenger messenger,
            IShutdownManager shutdownManager)
        {
            _loginManager = loginManager;
            _globalWindowManager = globalWindowMangager;
            _scheduler = schedulerFactory.GetUIScheduler();
            _sharedDisplayAppLifecycle = sharedDisplayAppLifecycle;
            _messenger = messenger;
            _shutdownManager = shutdownManager;
            returnCount = RETURN_COUNT_START;
            // The first text shows 30 before any tick has run.
            ReturningToSharedDisplayModeCountdownText = string.Format(PhoenixStrings.ReturningToSharedDisplayMode, returnCount);

            LocalLoginCommand = new RelayCommand<IHaveMaskedText>(ExecuteLocalLoginCommand);
            ExitApplicationCommand = new RelayCommand(ExecuteExitApplicationCommand);
            AboutVxOpsCenterCommand = new RelayCommand(ExecuteAboutVxOpsCenterCommand);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);

            // The scheduler obtained from GetUIScheduler drives the tick, and the IDisposable it
            // returns is what CloseDialog disposes to stop the countdown.
            _scheduledAction = Scheduler.SchedulePeriodic(
                _scheduler,
                TimeSpan.FromSeconds(1), () =>
                {
                    // Trace: the count starts at 30, and after tick 29 the text shows 1. Tick 30
                    // brings it to 0 and calls Cleanup without updating the text again.
                    returnCount--;
                    if (returnCount <= 0)
                    {
                        Cleanup();
                        return;
                    }
                    else
                    {
                        ReturningToSharedDisplayModeCountdownText = string.Format(PhoenixStrings.ReturningToSharedDisplayMode, returnCount);
                    }
                });
        }

        /// <summary>
        /// gets the login manager
        /// </summary>
        public ILoginManager LoginManager
        {
            get { return _loginManager; }
        }

        /// <summary>
        /// gets the returning to shared display mode countdown text
        /// </summary>
        public string ReturningToSharedDisplayModeCountdownText
        {
            get
            {
                return _returningToSharedDisplayModeCountdownText;
            }
            set
            {
                _returningToSharedDisplayModeCountdownText = value;
                NotifyPropertyChanged(() => ReturningToSharedDisplayModeCountdownText);
            }
        }

        /// <summary>
        /// gets/sets the local admin username
        /// </summary>
        public string LocalAdminUsername
        {
            get
            {
                return _localAdminUsername;
            }
            set
            {
                _localAdminUsername = value;
                NotifyPropertyChanged(() => LocalAdminUsername);
            }
        }

        /// <summary>
        /// executes LocalLoginCommand.
        /// </summary>
        /// <param name="passwordProvider"></param>
        private void ExecuteLocalLoginCommand(IHaveMaskedText passwordProvider)
        {
            // A null password provider is ignored with no message.
            if (passwordProvider != null)
            {
                var password = passwordProvider.MaskedText;
                // The password is checked against LocalAdminUsername as currently bound.
                if (_loginManager.IsAdminCredentials(LocalAdminUsername, password))
                {
                    // Cleanup runs before the workstation window opens, so the countdown cannot
                    // close things while that window is shown.
                    Cleanup();
                    var configureWorkstationWindowViewModel = ViewModelLocator.LocateViewModel<ConfigureWorkstationWindowViewModel>();
                    _globalWindowManager.ShowConfigureWorkstationWindow(configureWorkstationWindowViewModel);
                }
                else
                {
                    ShowLoginFailedMessage();
                }
            }
        }

        private void ExecuteExitApplicationCommand()
        {
            // The shutdown is flagged as user-initiated before the exit is requested.
            _sharedDisplayAppLifecycle.UpdateUserInitiatedShutdown(true);
            _shutdownManager.RequestExitApplication(true);
            Cleanup();
        }

        private void ExecuteAboutVxOpsCenterCommand()
        {
            // The countdown is stopped before the About window opens; Cleanup afterwards also sets
            // IsDialogOpened to false.
            _scheduledAction.Dispose();
            _globalWindowManager.ShowAboutWindow();
            Cleanup();
        }

        private void ExecuteCancelCommand()
        {
            Cleanup();
        }

        private async Task Logout()
        {
            await _shutdownManager.RequestLogoffApplication(true);
        }

        /// <summary>
        /// shows a message indicating that the login failed.
        /// </summary>
        private void ShowLoginFailedMessage()
        {
            {
                var confirmationDialogViewModel = new ConfirmationDialogViewModel(PhoenixStrings.LoginFailedTitle,
                    PhoenixStrings.WorkstationConfigLoginFailedDialogMessage, new DialogButtonCancel(PhoenixStrings.OkButton));
                _globalWindowManager.ShowConfirmationDialog(confirmationDialogViewModel);
            }
        }

        private bool _isDialogOpened = true;
        /// <summary>
        /// gets or sets if the dialog is opened
        /// </summary>
        public bool IsDialogOpened
        {
            get => _isDialogOpened;
            private set => Set(ref _isDialogOpened, value);
        }

        /// <summary>
        /// close dialog
        /// </summary>
        private void CloseDialog()
        {
            IsDialogOpened = false;
            // The null-conditional lets a second Cleanup, such as a tick after a command, run
            // without error once the field has been cleared.
            _scheduledAction?.Dispose();
            _scheduledAction = null;
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public override void Cleanup()
        {
            // CloseDialog runs before the base cleanup.
            CloseDialog();
            base.Cleanup();
        }
    }
}
