/*
 * Shows a modal message window with an accept button, an optional reject button and an optional
 * retry button. Each click writes a ProcessState to the shared MainWindowViewModel, records the
 * button in UserClickedButton and closes the window. With autoClose, a timer started once the
 * window has loaded closes it after UIConstants.AUTOCLOSE_MSG_DURATION_IN_MS. MainWindowViewModel
 * must be set before any button is clicked, because every click handler writes to it.
 */
using BravaVia.Enums;
using BravaVia.Utilities;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Timers.Timer;

namespace BravaVia.Utilities
{
    /// <summary>
    /// Interaction logic for MessageBoxDialog.xaml
    /// </summary>
    public partial class MessageBoxDialog : Window
    {
        /// <summary>
        /// None is the field's default value, so a dialog closed by its timer or by the window
        /// frame still reads None afterwards.
        /// </summary>
        public enum ButtonClicked
        {
            None,
            ButtonAccept,
            ButtonReject,
            buttonRetryText
        }

        public ButtonClicked UserClickedButton;
        /// <summary>
        /// Each killed process is waited on for up to 10000 ms, so three matching processes can
        /// hold the UI thread for up to 30 s.
        /// </summary>
        private const int PROCESS_KILL_WAIT_TIME_MS = 10000;
        public MainWindowViewModel MainWindowViewModel { get; set; }
        /// <summary>
        /// Kept so the reject handler can tell an "Ignore" dialog apart from an ordinary reject.
        /// </summary>
        public string RejectButtonContent { get; set; }

        /// <summary>
        /// Only builds the XAML content; the texts and button visibility are left as the markup
        /// defines them.
        /// </summary>
        public MessageBoxDialog()
        {
            InitializeComponent();
        }
        public MessageBoxDialog(string messageTitle, string messageContent, string buttonAcceptText, bool autoClose, string buttonRejectText = "",bool retryButtonVisible = false)
        {
            RejectButtonContent = buttonRejectText;
            InitializeComponent();
            if (autoClose)
            {
                // Hooked to Loaded, so the auto-close countdown starts when the window is shown,
                // not when it is constructed.
                this.Loaded += CustomMessageBox_Loaded;
            }
            txtContent.Text = messageContent;
            txtTitle.Text = messageTitle;
            btnAccept.Content = buttonAcceptText;
            // The exact, case-sensitive label "Ignore" gets a fixed button width of 75.
            if (RejectButtonContent == "Ignore")
            {
                btnReject.Width = 75;
            }
            // The default empty reject text therefore gives a one-button dialog.
            if (string.IsNullOrEmpty(buttonRejectText))
            {
                btnReject.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnReject.Content = buttonRejectText;
            }
            if (retryButtonVisible)
            {
              btnretry.Visibility = Visibility.Visible;
            }
            else
            {
                btnretry.Visibility = Visibility.Collapsed;
            }
        }
        void CustomMessageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // CloseWindow goes through the Dispatcher.
            Timer aTimer = new Timer();
            aTimer.Interval = UIConstants.AUTOCLOSE_MSG_DURATION_IN_MS;
            aTimer.Elapsed += new ElapsedEventHandler(AutoCloseTimerElapsed);
            aTimer.Start();
        }

        private void AutoCloseTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CloseWindow();
        }

        private void buttonAccept_Click(object sender, RoutedEventArgs e)
        {
            // Accept always records AbortInstaller, whatever the message was about.
            MainWindowViewModel.IXMERIARetryState = ProcessState.AbortInstaller;
            UserClickedButton = ButtonClicked.ButtonAccept;
            CloseWindow();
        }
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            // Process names are matched without the .exe extension; AppNotRunning is recorded only
            // when neither application has a running process.
            Process[] opscenterprocess = Process.GetProcessesByName("OpsCenter");
            Process[] videoXpertplayerprocess = Process.GetProcessesByName("VideoXpert VxPlayer");
            if (opscenterprocess.Length == 0 && videoXpertplayerprocess.Length == 0)
            {
                MainWindowViewModel.IXMERIARetryState = ProcessState.AppNotRunning;
            }
            else
            {
                MainWindowViewModel.IXMERIARetryState = ProcessState.AppRunning;
            }
            CloseWindow();
            UserClickedButton = ButtonClicked.buttonRetryText;
        }
        private void buttonRejectClick(object sender, RoutedEventArgs e)
        {
            // IgnoreApp is recorded for any reject label, but the processes are killed only when
            // the label is exactly "Ignore".
            MainWindowViewModel.IXMERIARetryState = ProcessState.IgnoreApp;
            if (RejectButtonContent == "Ignore")
            {
                var opscenterprocesses = Process.GetProcessesByName("OpsCenter");
                var videoXpertplayerprocesses = Process.GetProcessesByName("VideoXpert VxPlayer");
                foreach (Process process in opscenterprocesses)
                {
                    // If a process has not exited within the timeout, the loop moves on to the
                    // next process without checking again.
                    process.Kill();
                    process.WaitForExit(PROCESS_KILL_WAIT_TIME_MS);
                }
                foreach (Process process in videoXpertplayerprocesses)
                {
                    process.Kill();
                    process.WaitForExit(PROCESS_KILL_WAIT_TIME_MS);
                }
            }
            UserClickedButton = ButtonClicked.ButtonReject;
            CloseWindow();
        }
        private void CloseWindow()
        {
            // Invoke runs Close on the window's own thread; called from a click handler it runs
            // directly, and called from the timer thread it is marshalled.
            this.Dispatcher.Invoke(() =>
            {
                this.Close();
            });
        }
    }
}
