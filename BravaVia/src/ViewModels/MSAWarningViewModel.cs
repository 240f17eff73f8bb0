/*
 * Drives the warning page shown before installation starts, with an acceptance checkbox and Cancel
 * and Install buttons. Its texts are set once in the constructor, and the installer's major.minor
 * version is inserted into the warning. Cancel asks for confirmation through a message box.
 * Install first checks for two named running applications and repeats the prompts while the main
 * view model's retry state stays AppRunning and either application is still open. It then switches
 * the main window to the progress view and starts installation.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BravaVia.Enums;
using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using BravaVia.Utilities;
using BravaVia.Views;


namespace BravaVia.ViewModels
{
    /// <summary>
    /// Represents view model for MSA warning view
    /// </summary>
    public class MSAWarningViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Commands are created the first time their property is read and reused afterwards.
        /// </summary>
        private ICommand m_cancelInstallerCommand;
        private ICommand m_installCommand;
        private string m_warningHeading;
        private string m_msaWarningText;
        private string m_btnCancelText;
        private string m_btnInstallText;
        /// <summary>
        /// BuildStrings resets this to false, so the checkbox starts unchecked.
        /// </summary>
        private bool m_isWarningAccepted;
        private string m_warningAcceptText;
        private string m_msaUpgradeWarningText;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel"></param>
        public MSAWarningViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
            BuildStrings();
        }
        #endregion

        #region Public Command Properties
        /// <summary>
        /// Cancels installation
        /// </summary>
        public ICommand CancelInstallerCommand
        {
            get
            {
                if (m_cancelInstallerCommand == null)
                {
                    m_cancelInstallerCommand = new RelayCommand(
                        param => 
                        {
                            // The dialog offers Exit and Cancel buttons and passes CheckCancel as
                            // its callback; this command does not stop the installer itself.
                            new MessageBoxModel()
                            {
                                MainWindowViewModel = this.MainWindowViewModel
                            }.ShowCustomMessage(ResourceStrings.strMessageDialogExitText, "Exit", false,
                                ResourceStrings.strMessageDialogExitTitleText, 300, "Cancel", CheckCancel, null, false);
                        },
                        param => true);
                }
                return m_cancelInstallerCommand;
            }
        }
        /// <summary>
        /// Gets install ixmeria installer command
        /// </summary>
        public ICommand InstallCommand
        {
            get
            {
                if (m_installCommand == null)
                {
                    m_installCommand = new RelayCommand(
                        param =>
                        {
                            try 
                            {
                                // Both checks run before the loop so that a running client or
                                // player is reported at least once, even if IXMERIARetryState is not
                                // AppRunning yet.
                                CheckOpsCenterRunning();
                                CheckVxPlayerRunning();
                                
                                if (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                                {
                                    // This loop keeps asking for as long as IXMERIARetryState stays
                                    // AppRunning. It ends when something, such as the message
                                    // box callback, changes that state, or when neither watched
                                    // process is running any more.
                                    while(MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                                    {
                                        if (Process.GetProcessesByName("OpsCenter").Length == 0 &&
                                            Process.GetProcessesByName("VideoXpert VxPlayer").Length == 0)
                                        {
                                            break;
                                        }
                                        // Each pass shows the prompt again for whichever
                                        // application is still running.
                                        CheckOpsCenterRunning();
                                        CheckVxPlayerRunning();
                                    }
                                }

                            }catch(Exception ex)
                            {
                                // A failure during the checks is logged at verbose level, and
                                // installation still goes ahead.
                                Bootstrapper.Engine.Log(LogLevel.Verbose, "Starts installation" +  ex.ToString());
                            }
                            // The progress view is set before StartInstallation runs, so the
                            // progress page is already showing when installation begins.
                            this.MainWindowViewModel.CurrentView = new InstallerProgressView(this.MainWindowViewModel.InstallerProgressViewModel);
                            this.MainWindowViewModel.InstallerProgressViewModel.StartInstallation();
                        },
                        param => true);
                }
                return m_installCommand;
            }
        }
        /// <summary>
        /// Represents warning heading text
        /// </summary>
        public string WarningHeading
        {
            get { return m_warningHeading; }
            set
            {
                m_warningHeading = value;
                OnPropertyChanged("WarningHeading");
            }
        }
        /// <summary>
        /// Represents MSA warning text
        /// </summary>
        public string MSAWarningText
        {
            get { return m_msaWarningText; }
            set
            {
                m_msaWarningText = value;
                OnPropertyChanged("MSAWarningText"); 
            }
        }
        /// <summary>
        /// Represents MSA warning text on upgrade
        /// </summary>
        public string MSAUpgradeWarningText
        {
            get { return m_msaUpgradeWarningText; }
            set
            {
                m_msaUpgradeWarningText = value;
                OnPropertyChanged("MSAUpgradeWarningText");
            }
        }

        /// <summary>
        /// Represents checkbox has been checked
        /// </summary>
        public bool IsWarningAccepted
        {
            get { return m_isWarningAccepted; }
            set
            {
                m_isWarningAccepted = value;
                OnPropertyChanged("IsWarningAccepted");
            }
        }
        /// <summary>
        /// Represents warning accept text 
        /// </summary>
        public string WarningAcceptText
        {
            get { return m_warningAcceptText; }
            set
            {
                m_warningAcceptText = value;
                OnPropertyChanged("WarningAcceptText");
            }
        }
        /// <summary>
        /// Represents button cancel text
        /// </summary>
        public string BtnCancelText
        {
            get { return m_btnCancelText; } 
            set
            {
                m_btnCancelText = value;
                OnPropertyChanged("BtnCancelText");
            }
        }
        /// <summary>
        /// Represents button install text
        /// </summary>
        public string BtnInstallText
        {
            get { return m_btnInstallText; }
            set
            {
                m_btnInstallText = value;
                OnPropertyChanged("BtnInstallText");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds strings given here
        /// </summary>
        private void BuildStrings()
        {
            // The colon and space are added here, so the resource holds only the word itself.
            WarningHeading = ResourceStrings.strWarningText + ": ";
            var ixmeriaVersion = new Version(MainWindowViewModel.InstallerInfo);
            MSAWarningText = string.Format(ResourceStrings.strMSAWarningText, string.Format("{0}.{1}", ixmeriaVersion.Major, ixmeriaVersion.Minor));
            MSAUpgradeWarningText = ResourceStrings.strMSAUpgradeWarningText;
            WarningAcceptText = ResourceStrings.strWarningAcceptText;
            BtnCancelText = ResourceStrings.strCancelButtonText;
            BtnInstallText = ResourceStrings.strInstallButtonText;
            IsWarningAccepted = false;
        }

        #region AppRunningCheck
        /// <summary>
        /// Method checks if IXMERIA is running
        /// </summary>
        private void CheckOpsCenterRunning()
        {
            // Shows the retry prompt with Abort and Ignore buttons when at least one process with
            // this name is running; otherwise nothing happens.
            if (Process.GetProcessesByName("OpsCenter").Length > 0)
            {
                new MessageBoxModel()
                {
                    MainWindowViewModel = this.MainWindowViewModel
                }.ShowCustomMessage(ResourceStrings.strRetryMessageText, "Abort", false,
                    ResourceStrings.strRetryMessageTitle, 300, "Ignore", CheckCancel, null, true);
            }
        }

        /// <summary>
        /// Method checks if VXPLayer is running
        /// </summary>
        private void CheckVxPlayerRunning()
        {
            // Uses the same prompt pattern as the check above, with the player-specific message
            // and the same callback.
            if (Process.GetProcessesByName("VideoXpert VxPlayer").Length > 0)
            {
                new MessageBoxModel()
                {
                    MainWindowViewModel = this.MainWindowViewModel
                }.ShowCustomMessage(ResourceStrings.strStopVxPlayerMessage, "Abort", false,
                    ResourceStrings.strRetryMessageTitle, 300, "Ignore", CheckCancel, null, true);
            }
        }
        #endregion
        #endregion
    }
}
