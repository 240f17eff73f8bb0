/*
 * Drives the failure page shown when an install, uninstall or repair fails. Heading, subheading
 * and button text come from resource strings chosen by the selected installation mode. They are
 * set once in the constructor and again each time the main view model reports a change named
 * "InstallationMode". Three commands are created lazily: one ends the bootstrapper, restarting the
 * machine first in repair mode, and the others open either the bundle log named by the engine's
 * WixBundleLog variable or the support page. If the shell cannot open a path, .log paths fall back
 * to Notepad, and a second failure is reported by a message box and a verbose log entry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BravaVia.Enums;
using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using BravaVia.Utilities;


namespace BravaVia.ViewModels
{
    /// <summary>
    /// Represents view model for error view
    /// </summary>
    public class ErrorViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Command fields start null and are created the first time their property is read, so each
        /// property returns the same instance to the binding after that.
        /// </summary>
        private ICommand m_exitInstallerCommand;
        private ICommand m_loglink;
        private ICommand m_SupportWebLinkCommand;
        /// <summary>
        /// Backing fields for the mode-dependent texts; they stay null until BuildStrings matches a
        /// known mode.
        /// </summary>
        private string m_errorHeading;
        private string m_errorSubHeading;
        private string m_btnText;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel"></param>
        public ErrorViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
            // Strings are built before subscribing, so the page has text even if no mode change is
            // ever raised; the handler then keeps them in step with later changes.
            BuildStrings();
            this.MainWindowViewModel.PropertyChanged += MainWindowViewModel_PropertyChanged;
        }
        #endregion

        #region Public Command Properties
        /// <summary>
        /// Gets exit ixmeria installer command
        /// </summary>
        public ICommand ExitInstallerCommand
        {
            get
            {
                if (m_exitInstallerCommand == null)
                {
                    // This runs once, when the binding first reads the property, not when the
                    // button is pressed; it clears the main view model's Canceled flag before the
                    // exit command is created.
                    this.MainWindowViewModel.Canceled = false;

                    m_exitInstallerCommand = new RelayCommand(
                        param =>
                        {
                            // If we dont call this.Model.Bootstrapper.Dispatcher.BeginInvoke(dispatcherOperationCallback, null);
                            // and BootStrapperApplication is still running while process is ended from Windows Task Manager, Visual Studio fails to attach debugger
                            // So first we need to end BootstrapperApplication then end the process.

                            this.Model.Bootstrapper.Dispatcher.BeginInvoke((Action)(() => 
                            {
                                // Repair mode shows a restart button (see BuildStrings), so this
                                // branch reboots the machine at once: -r asks shutdown.exe to
                                // restart and -t 0 sets a zero-second delay.
                                if (MainWindowViewModel.SelectedInstallationMode == InstallationMode.Repair) 
                                {
                                    System.Diagnostics.Process.Start("shutdown.exe", "-r -t 0");
                                
                                    // The dispatcher is still shut down after the reboot is
                                    // started, and the return keeps the shared shutdown call below
                                    // from running a second time.
                                    Bootstrapper.Dispatcher.InvokeShutdown();
                                    return;
                                }
                                Bootstrapper.Dispatcher.InvokeShutdown(); 
                            }));
                        },
                        param => true);
                }
                return m_exitInstallerCommand;
            }
        }
        /// <summary>
        /// Log file link
        /// </summary>
        public ICommand LogFileLink
        {
            get
            {
                if (m_loglink == null)
                {
                    m_loglink = new RelayCommand(
                        param =>
                        {
                            // The engine's WixBundleLog variable holds the bundle log path;
                            // OpenWebLink hands it to the shell, so the program registered for
                            // .log files opens it.
                            OpenWebLink(Engine.StringVariables["WixBundleLog"]);
                        },
                        param => true);
                }
                return m_loglink;
            }
        }

        /// <summary>
        /// Support Link
        /// </summary>
        public ICommand SupportWebLinkCommand
        {
            get
            {
                if (m_SupportWebLinkCommand == null)
                {
                    m_SupportWebLinkCommand = new RelayCommand(
                        param =>
                        {
                            // This goes through the same fallback as the log link, but OpenLogFile
                            // ignores paths that do not end in .log, so a failed launch here only
                            // leaves a verbose log entry.
                            OpenWebLink("https://www.vendor.example/support");
                        },
                        param => true);
                }
                return m_SupportWebLinkCommand;
            }           
        }

        /// <summary>
        /// ContactYourSystemAdministratorText text
        /// </summary>
        public string ContactYourSystemAdministratorText
        {
            get { return ResourceStrings.strContactYourSystemAdministratorText; }
        }

        /// <summary>
        /// CustomerSupport text
        /// </summary>
        public string CustomerSupportText
        {
            get { return ResourceStrings.strCustomerSupportText; }
        }
        /// <summary>
        /// ForMoreInformationOrAssistanceText text
        /// </summary>
        public string ForMoreInformationOrAssistanceText
        {
            get { return ResourceStrings.strForMoreInformationOrAssistanceText; }
        }

        /// <summary>
        /// Log file link text
        /// </summary>
        public string LogFileLinkText
        {
            get { return ResourceStrings.strLogFileLinkText1; }
        }

        /// <summary>
        /// Log file link text of the link part
        /// </summary>
        public string LogFileLinkTextLink
        {
            get { return ResourceStrings.strLogFileLinkText2; }
        }

        /// <summary>
        /// Error description text
        /// </summary>
        public string ErrorTextDescription
        {
            get { return ResourceStrings.strCloseButtonText; }
        }

        /// <summary>
        /// SupportLink Link
        /// </summary>
        public string SupportLink
        {
            get { return ResourceStrings.strSupportLink; }
        }

        /// <summary>
        /// ErrorTextEnd text 
        /// </summary>
        public string ErrorTextEnd
        {
            get { return ResourceStrings.strErrorTextEnd; }
        }

        /// <summary>
        /// Gets or sets error view heading
        /// </summary>
        public string ErrorHeading
        {
            get { return m_errorHeading; }
            set
            {
                m_errorHeading = value;
                // Raising the change lets a text rebuilt after a mode change reach the bound view;
                // the subheading and button setters below work the same way.
                OnPropertyChanged("ErrorHeading");
            }
        }
        /// <summary>
        /// Gets or sets error view subheading
        /// </summary>
        public string ErrorSubHeading
        {
            get { return m_errorSubHeading; }
            set
            {
                m_errorSubHeading = value;
                OnPropertyChanged("ErrorSubHeading");
            }
        }
        /// <summary>
        /// Represents button text
        /// </summary>
        public string BtnText
        {
            get { return m_btnText; }
            set
            {
                m_btnText = value;
                OnPropertyChanged("BtnText");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the given link or file
        /// </summary>
        /// <param name="path">Link or file path</param>
        private void OpenWebLink(string path)
        {
            try
            {
                // The path is started through shell execution, so the registered handler for its
                // file type or URL scheme opens it.
                Process.Start(new ProcessStartInfo(path));
            }
            catch (Exception ex)
            {
                // Any launch failure is logged at verbose level with the full exception text
                // before the Notepad fallback is tried.
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: Forcing log file to be opened using notepad because of exception :" + ex.ToString());
                OpenLogFile(path);
            }
        }
        /// <summary>
        /// Open Installer Log file
        /// </summary>
        /// <param name="path">IXMERIA Installer Log file path</param>
        private void OpenLogFile(string path)
        {
            try
            {
                // The comparison is exact and case-sensitive, so only paths ending in lower-case
                // .log are opened; any other path falls through and nothing is shown.
                if (Path.GetExtension(path).Equals(".log"))
                {
                    Process.Start("notepad.exe", path);
                }
            }
            catch (Exception ex)
            {
                // If Notepad cannot be started or the extension check throws, the user sees the
                // unable-to-navigate message in a box titled with the window title, and the
                // exception is then logged.
                new MessageBoxModel()
                {
                    MainWindowViewModel = this.MainWindowViewModel
                }.ShowCustomMessage(ResourceStrings.strUnableNavigateLink, "OK", false,
                    ResourceStrings.strWindowTitle, 300);
                
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: Unable to navigate to link with exception :" + ex.ToString());
            }
        }
        /// <summary>
        /// When a property of model has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MainWindowViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change reported under the name "InstallationMode" rebuilds the texts; all
            // other property changes on the main view model are ignored.
            if (e.PropertyName == "InstallationMode")
            {
                BuildStrings();
            }
        }
        /// <summary>
        /// Builds strings given here
        /// </summary>
        private void BuildStrings()
        {
            // A mode outside these three leaves the previous texts in place, which are null if it
            // happens on the first build. For example, Repair selects the repair-failed title and
            // text and the restart button text, which matches the reboot in ExitInstallerCommand.
            switch (MainWindowViewModel.SelectedInstallationMode)
            {
                case InstallationMode.Install:
                    ErrorHeading = ResourceStrings.strInstallationFailedTitle; 
                    ErrorSubHeading = ResourceStrings.strInstallationFailedText;
                    BtnText = ResourceStrings.strExitButtonText;
                    break;
                case InstallationMode.Uninstall:
                    ErrorHeading = ResourceStrings.strUninstallationFailedTitle;
                    ErrorSubHeading = ResourceStrings.strUninstallationFailedText;
                    BtnText = ResourceStrings.strExitButtonText;
                    break;
                case InstallationMode.Repair:
                    ErrorHeading = ResourceStrings.strRepairFailedTitle;
                    ErrorSubHeading = ResourceStrings.strRepairFailedText;
                    BtnText = ResourceStrings.strRestartButtonText;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
