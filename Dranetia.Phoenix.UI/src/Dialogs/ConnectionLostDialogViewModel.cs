/*
 * Drives a two-state dialog: it opens in the "connection lost" state with Log Off and Dismiss
 * buttons. When a ConnectionReestablishedMessage arrives through the injected messenger, it
 * switches to a "connection reestablished" state with a single OK button. Changing ViewMode swaps
 * the title, text and buttons, then starts or stops an auto-dismiss timer. The timer runs only
 * while IsActive is true and the mode is CONNECTED. When it fires, DoAutoDismiss presses OK on the
 * Closeable window. Cleanup must be called to unregister from the messenger.
 */
using System;
using System.Reactive;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Util.Connection;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Dialog view model for Connection Lost dialog.
    /// </summary>
    public class ConnectionLostDialogViewModel : ConfirmationDialogViewModel
    {
        /// <summary>
        /// For showing the "connection reestablished" dialog longer, but it will still time out.
        /// </summary>
        private static readonly long? AUTO_DISMISS_INTERVAL_MS = Util.ReadFromSettings.GetMilliseconds(Properties.Settings.Default.ConnectionReestablishedAutoDismissIntervalInSeconds, 3);
        /// <summary>
        /// The three button models are created once in the constructor and reused each time
        /// HandleDialogModeChanged swaps the button set.
        /// </summary>
        private readonly DialogButtonModel _logoffButton;
        private readonly DialogButtonModel _okButton;
        private readonly DialogButtonModel _dismissButton;
        private readonly ISecurityManager _securityManager;
        private readonly IConnectionManager _connectionManager;
        private readonly ILoginManager _loginManager;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Starts at NOT_SET, the enum's default value, so the constructor's assignment of
        /// NOT_CONNECTED counts as a change and runs the setter's side effects.
        /// </summary>
        private ConnectionLostDialogViewModel.ConnectionLostDialogMode _viewMode;
        private enum ConnectionLostDialogMode
        {
            NOT_SET,
            CONNECTED,
            NOT_CONNECTED
        }

        private bool _isActive;
        /// <summary>
        /// Exists only while the dialog is active, in CONNECTED mode and the interval is positive;
        /// otherwise it is null.
        /// </summary>
        private System.Timers.Timer _autoDismissTimer;
        /// <summary>
        /// Window passed to ExecuteButtonCommand with the OK button when the dialog auto-dismisses.
        /// </summary>
        public ICloseable Closeable;
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="securityManager"></param>
        /// <param name="connectionManager"></param>
        /// <param name="loginManager"></param>
        /// <param name="messenger"></param>
        public ConnectionLostDialogViewModel(ISecurityManager securityManager, IConnectionManager connectionManager, ILoginManager loginManager, IMessenger messenger)
        {
            _securityManager = securityManager;
            _connectionManager = connectionManager;
            _loginManager = loginManager;
            _messenger = messenger;
            // Only the log-off button has AutoClosesDialog set to false, and it is the default
            // button of the lost-connection state.
            _logoffButton = new DialogButtonModel(PhoenixStrings.LogOff, new RelayCommand(ExecuteLogoffCommand), null) { AutoClosesDialog = false, DefaultButton = true };
            _dismissButton = new DialogButtonModel(PhoenixStrings.DismissButton, new RelayCommand(ExecuteDismissCommand), null);
            _okButton = new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(ExecuteOkCommand), null);

            // Because _viewMode is NOT_SET here, this assignment fills in the lost-connection
            // title, text and the Log Off/Dismiss buttons.
            ViewMode = ConnectionLostDialogMode.NOT_CONNECTED;

            _messenger.Register<ConnectionReestablishedMessage>(this, OnConnectionReestablished);
        }

        /// <summary>
        /// cleanup
        /// </summary>
        public override void Cleanup()
        {
            // Unregistering stops OnConnectionReestablished from being called for this instance
            // after cleanup.
            _messenger.Unregister(this);
            base.Cleanup();
        }

        /// <summary>
        /// execute logoff command
        /// </summary>
        private void ExecuteLogoffCommand()
        {
            // Changed from SignOff to Logout as we want them to be able to sign in again.
            Messenger.Default.Send<RequestUserLogoffMessage>(new RequestUserLogoffMessage(false));  // the shutdown manager will show the login view
        }

        /// <summary>
        /// execute OK command
        /// </summary>
        private void ExecuteOkCommand()
        {
        }

        /// <summary>
        /// execute dismiss command
        /// </summary>
        private void ExecuteDismissCommand()
        {
            // Only the connection manager is told; this method does not close the dialog or change
            // the mode.
            _connectionManager.OnUserDismissedWarning();
        }

        private ConnectionLostDialogMode ViewMode
        {
            get { return _viewMode; }
            set
            {
                // Repeating the current mode is ignored, so a second reestablished message does
                // not restart the timer.
                if (_viewMode != value)
                {
                    _viewMode = value;
                    // The title, text and buttons are updated before the change notification, and
                    // the timer is handled last so it sees the new mode.
                    HandleDialogModeChanged();
                    NotifyPropertyChanged("ViewMode");
                    // start or stop the auto-dismiss timer to match the new mode
                    HandleAutoDismissTimer();
                }
            }
        }

        private void OnConnectionReestablished(ConnectionReestablishedMessage message)
        {
            // An exception from switching the mode is logged as a warning and not rethrown to the
            // messenger.
            try
            {
                // user interaction will never send this message
                ViewMode = ConnectionLostDialogMode.CONNECTED;
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
        }

        private void HandleDialogModeChanged()
        {
            // NOT_SET has no case, so it leaves the title, text and buttons unchanged.
            switch (ViewMode)
            {
                case ConnectionLostDialogMode.CONNECTED:
                    DialogTitle = PhoenixStrings.ConnectionReestalishedDialogTitle;
                    DialogText = PhoenixStrings.ConnectionReestalishedDialogText;
                    SetButtons(new DialogButtonModel[] { _okButton });
                    break;

                case ConnectionLostDialogMode.NOT_CONNECTED:
                    DialogTitle = PhoenixStrings.ConnectionLostDialogTitle;
                    DialogText = PhoenixStrings.ConnectionLostDialogText;
                    SetButtons(new DialogButtonModel[] { _logoffButton, _dismissButton });
                    break;
            }
        }

        /// <summary>
        /// indicates whether this dialog is active or inactive
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    // Losing activity stops and disposes the timer; becoming active again in
                    // CONNECTED mode starts a fresh countdown.
                    HandleAutoDismissTimer();
                    NotifyPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// forceStop, an inactive dialog or any mode other than CONNECTED tears the timer down.
        /// Otherwise a null interval leaves the dialog open, zero or less dismisses it at once, and
        /// a positive value starts a one-shot timer.
        /// </summary>
        private void HandleAutoDismissTimer(bool forceStop = false)
        {
            if (forceStop || !this.IsActive || this.ViewMode != ConnectionLostDialogMode.CONNECTED)
            {
                if (_autoDismissTimer != null)
                {
                    _autoDismissTimer.Stop();
                    // The handler is detached before Dispose so a disposed timer no longer holds a
                    // reference to this instance.
                    _autoDismissTimer.Elapsed -= AutoDismissTimer_Elapsed;
                    _autoDismissTimer.Dispose();
                    _autoDismissTimer = null;
                }
            }
            else if (AUTO_DISMISS_INTERVAL_MS == null)
            {
                Log.Info($"Connection reestablished dialog will never auto-dismiss because the interval is null.");
            }
            else if (AUTO_DISMISS_INTERVAL_MS.Value <= 0)
            {
                // DoAutoDismiss force-stops the timer first, which is harmless here because no
                // timer has been created on this path.
                DoAutoDismiss();
                Log.Info($"Connection reestablished dialog auto-dismissed immediately because the interval is 0.");
            }
            else
            {
                if (_autoDismissTimer == null)
                {
                    _autoDismissTimer = new System.Timers.Timer(AUTO_DISMISS_INTERVAL_MS.Value);
                    _autoDismissTimer.Elapsed += AutoDismissTimer_Elapsed;
                    // With AutoReset false, Elapsed fires only once per Start.
                    _autoDismissTimer.AutoReset = false;
                }
                _autoDismissTimer.Start();
                // The interval is in milliseconds, so a value of 5000 is logged as "5 seconds".
                Log.InfoFormat("Connection reestablished dialog will auto-dismiss in {0} seconds.", AUTO_DISMISS_INTERVAL_MS.Value / 1000.0);
            }
        }

        private void AutoDismissTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // DoAutoDismiss dispatches the button press to the application dispatcher.
            DoAutoDismiss();
        }

        /// <summary>
        /// The mode and activity are checked again after the timer is stopped, because either may
        /// have changed before the timer fired.
        /// </summary>
        private void DoAutoDismiss()
        {
            // stop also disposes it
            HandleAutoDismissTimer(true);

            // don't auto-dismiss when in another mode
            // also don't auto-dismiss if cannot invoke safely
            if (this.IsActive && this.ViewMode == ConnectionLostDialogMode.CONNECTED)
            {
                System.Windows.Application.Current.DispatchIfNeeded(() =>
                {
                    // Runs through DispatchIfNeeded so the button command and the window close are
                    // invoked via Application.Current's dispatcher.
                    ExecuteButtonCommand(_okButton, Closeable);
                });
            }
        }
    }
}
