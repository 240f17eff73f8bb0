/*
 * Shows a dialog that returns to shared display mode unless the user acts within a countdown. The
 * view model starts a one-second periodic action on construction, lowers a counter from 30 and
 * rewrites the countdown text on each tick. The countdown ending, Cancel, a successful admin login
 * and Cleanup all go through CloseDialog. CloseDialog sets IsDialogOpened to false and stops the
 * timer. The window reacts to that flag turning false by setting DialogResult and closing itself.
 * The exit command flags the shutdown as user initiated and then requests that the application
 * exit.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Dialogs
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public partial class SharedDisplayExitDialog : HighVisibilityDialog
    {
        
        public SharedDisplayExitDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Convert.ToBoolean returns false for a null value, so a null new value also closes the
        /// window. Setting DialogResult throws if the window was not shown with ShowDialog. That
        /// exception, like any other here, is only logged.
        /// </summary>
        private void IsDialogOpenedPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                //If the dialog is no longer opened,
                //1. Set the dialog result to true so calling method can execute the after close code
                //2. Close the dialog
                if(!Convert.ToBoolean(e.NewValue))
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (System.Exception ex)
            {
                Log.DebugException(ex);
            }
        }
    }

   
    public class SharedDisplayExitDialogViewModel : SeViewModelBase
    {
        /// <summary>
        /// The length of the countdown in seconds, because the periodic action in the constructor
        /// runs once per second.
        /// </summary>
        private const int RETURN_COUNT_START = 30;

        private readonly IScheduler _scheduler;
        private readonly ILoginManager _loginManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISharedDisplayApplicationLifecycle _sharedDisplayAppLifecycle;
        private readonly GalaSoft.MvvmLight.Messaging.IMessenger _messenger;
        private readonly IShutdownManager _shutdownManager;
        /// <summary>
        /// The seconds left before the dialog closes by itself. Only the timer callback lowers it.
        /// </summary>
        private int returnCount;

        /// <summary>
        /// Starts as Disposable.Empty and is replaced by the timer handle in the constructor.
        /// CloseDialog sets it to null after disposing, so later calls skip disposal through the
        /// null-conditional operator.
        /// </summary>
        private IDisposable _scheduledAction = Disposable.Empty;

        private string _localAdminUsername;
        private string _returningToSharedDisplayModeCountdownText;
        /// <summary>
        /// Starts true. The window closes when this turns false.
        /// </summary>
        private bool _isDialogOpened = true;
        public RelayCommand<IHaveMaskedText> LocalLoginCommand { get; private set; }
        public RelayCommand ExitApplicationCommand { get; private set; }
        public RelayCommand CancelCommand { get; }

        public SharedDisplayExitDialogViewModel(ILoginManager loginManager, 
                                                IGlobalWindowManager  globalWindowMangager,
                                                ISchedulerFactory schedulerFactory,
                                                ISharedDisplayApplicationLifecycle sharedDisplayAppLifecycle,
                                                IMessenger messenger,
                                                IShutdownManager shutdownManager)
        {
            _loginManager            = loginManager;
            _globalWindowManager     = globalWindowMangager;
            // The countdown below runs on this scheduler.
            _scheduler               = schedulerFactory.GetUIScheduler();
            _sharedDisplayAppLifecycle = sharedDisplayAppLifecycle;
            _messenger               = messenger;
            _shutdownManager         = shutdownManager;

            returnCount = RETURN_COUNT_START;
            // Shows the full count before the first tick, which comes one second later.
            ReturningToSharedDisplayModeCountdownText = string.Format(PhoenixStrings.ReturningToSharedDisplayMode, returnCount);

            LocalLoginCommand   = new RelayCommand<IHaveMaskedText>(this.ExecuteLocalLoginCommand);
            ExitApplicationCommand = new RelayCommand(this.ExecuteExitApplicationCommand);
            CancelCommand = new RelayCommand(this.ExecuteCancelCommand);

            // Pre-decrement example: the first tick takes the count from 30 to 29 and shows 29.
            // The thirtieth tick reaches 0 and closes the dialog without updating the text, so the
            // last value shown is 1.
            _scheduledAction = Scheduler.SchedulePeriodic(_scheduler, TimeSpan.FromSeconds(1), () =>
            {
                if (--returnCount <= 0)
                {
                    CloseDialog();
                    return;
                }
                ReturningToSharedDisplayModeCountdownText = string.Format(PhoenixStrings.ReturningToSharedDisplayMode, returnCount);
            });
        }

        public ILoginManager LoginManager => _loginManager;

        /// <summary>
        /// The change notification uses the property name as a string, so renaming the property
        /// means updating that string too.
        /// </summary>
        public string ReturningToSharedDisplayModeCountdownText
        {
            get{ return _returningToSharedDisplayModeCountdownText; }
            set
            {
                _returningToSharedDisplayModeCountdownText = value;
                NotifyPropertyChanged("ReturningToSharedDisplayModeCountdownText");
            }
        }


        public string LocalAdminUsername
        {
            get { return _localAdminUsername; }
            set 
            { 
                _localAdminUsername = value;  
                NotifyPropertyChanged("LocalAdminUsername"); 
            }
        }

        /// <summary>
        /// Does nothing for a null password provider, so no failure message is shown in that case.
        /// </summary>
        private void ExecuteLocalLoginCommand(IHaveMaskedText passwordProvider)
        {
            if (passwordProvider == null)
            {
                return;
            }

            string pin = passwordProvider.MaskedText;

            // validate the login with the login manager
            // if valid launch the workstation configuration window
            // otherwise show a login failed error message
            if (_loginManager.IsAdminCredentials(LocalAdminUsername, pin))
            {
                // Closing first also stops the countdown, so it cannot close the dialog after the
                // configuration window has opened.
                CloseDialog();
                var viewModel = ViewModelLocator.LocateViewModel<ConfigureWorkstationWindowViewModel>();
                _globalWindowManager.ShowConfigureWorkstationWindow(viewModel);
            }
            else
            {
                ShowLoginFailedMessage();
            }
        }

        /// <summary>
        /// The user-initiated flag is set before the exit request, so it is already in place while
        /// the shutdown runs.
        /// </summary>
        private void ExecuteExitApplicationCommand()
        {
            _sharedDisplayAppLifecycle.UpdateUserInitiatedShutdown(true);
            _shutdownManager.RequestExitApplication(true);
        }

        private void ExecuteCancelCommand()
        {
            CloseDialog();
        }


        private async Task Logout()
        {
            await _shutdownManager.RequestLogoffApplication(true);
        }

        /// <summary>
        /// Shows a message with a single OK button and no owner window.
        /// </summary>
        private void ShowLoginFailedMessage()
        {
            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                                                               PhoenixStrings.LoginFailedTitle,
                                                               PhoenixStrings.WorkstationConfigLoginFailedDialogMessage,
                                                               new DialogButtonCancel(PhoenixStrings.OkButton, null, null)), (Window)null);
        }

        /// <summary>
        /// Safe to call repeatedly: the timer is disposed at most once, and setting the flag to the
        /// same value again raises no new change.
        /// </summary>
        private void CloseDialog()
        {
            IsDialogOpened = false;
            _scheduledAction?.Dispose();
            _scheduledAction = null;
        }

        /// <summary>
        /// Stops the countdown and marks the dialog closed before the base cleanup runs.
        /// </summary>
        public override void Cleanup()
        {
            CloseDialog();
            base.Cleanup();
        }

        /// <summary>
        /// The setter is private, so only this view model can close the dialog. MvvmLight's Set
        /// raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsDialogOpened
        {
            get { return _isDialogOpened; }
            private set
            {
                Set(ref _isDialogOpened, value);
            }
        }

    }
}
