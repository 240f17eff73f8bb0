/*
 * Drives the installer's home screen. It exposes localized texts and two bindable flags, and it
 * has commands that switch MainWindowViewModel.CurrentView to the advanced options, an exit
 * dialog, a warning view or the progress view. The install command runs a fixed sequence: it asks
 * the user to close two named processes, waits on the shared IXMERIARetryState, stops on a second
 * instance or a downgrade, and for installed versions below 3.5 reads a configuration file found
 * through the registry. Only then does it hand off to
 * InstallerProgressViewModel.StartInstallation. Apart from the two flags and the cached commands,
 * all state lives on the shared MainWindowViewModel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using BravaVia.Enums;
using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using BravaVia.Utilities;
using BravaVia.Views;

namespace BravaVia.ViewModels
{
    /// <summary>
    /// View model for the first screen; its constructor only passes the shared main window view
    /// model to the base class.
    /// </summary>
    public class InstallerHomeViewModel : ViewModelBase
    {
        #region ----Members
        /// <summary>
        /// Backing value for EnableUpgrade; writing the field directly skips the change
        /// notification that bindings rely on.
        /// </summary>
        public bool _enableUpgrade;
        private ICommand _advancedOptionsCommand;
        private ICommand _cancelnstallerCommand;
        private ICommand _installCommand;
        private ICommand _documentationCommand;
        private ICommand _webLinkCommand;
        /// <summary>
        /// Backing value for IsLicenseAccepted, raised to bindings through the property setter.
        /// </summary>
        private bool _isLicenseAccepted;

        #endregion

        #region ----Constructors.
        public InstallerHomeViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
        }
        #endregion
        #region ----Commands
        //Advanced Installation Option Command
        public ICommand AdvancedOptionsCommand
        {
            get
            {
                // Each command is built on first read and then cached, so every binding gets the
                // same instance; the second lambda makes CanExecute always return true.
                if (_advancedOptionsCommand == null)
                {
                    _advancedOptionsCommand = new RelayCommand(param =>
                    {
                        // A new view is created on each click, but it wraps the view model held by
                        // MainWindowViewModel, so options chosen there persist between visits.
                        MainWindowViewModel.CurrentView = new AdvancedInstallationOptionView(MainWindowViewModel.AdvancedInstallationOptionViewModel);
                    }, param => true);
                }
                return _advancedOptionsCommand;
            }
        }
        //Cancel Command of main Screen
        public ICommand CancelnstallerCommand
        {
            get
            {
                if (_cancelnstallerCommand == null)
                {
                    _cancelnstallerCommand = new RelayCommand(param =>
                   {
                       // Exit confirmation dialog; CheckCancel is passed as the callback that
                       // handles the user's answer.
                       new MessageBoxModel()
                       {
                           MainWindowViewModel = MainWindowViewModel,
                       }.ShowCustomMessage(ResourceStrings.strMessageDialogExitText, "Exit", false, ResourceStrings.strMessageDialogExitTitleText, 300, "Cancel", CheckCancel, null, false);
                   }, param => true);
                }
                return _cancelnstallerCommand;
            }
        }

        //Start Installation
        public ICommand InstallCommand
        {
            get
            {
                if (_installCommand == null)
                {
                    _installCommand = new RelayCommand(param =>
                   {
                       try
                       {
                           // Each check shows its retry dialog only when a process with that exact
                           // name is running, so with neither running nothing is shown and the
                           // retry state is left as it was.
                           CheckOpsCenterRunning();
                           CheckVxPlayerRunning();
                           if (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                           {
                               // Spins until the shared retry state leaves AppRunning; each pass
                               // re-checks both processes and may show the retry dialogs again, so
                               // the loop ends when CheckCancel or the dialogs change
                               // IXMERIARetryState, or when neither process runs any more.
                               while (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                               {
                                   // Leaves the loop as soon as both processes have exited, even
                                   // if IXMERIARetryState still reads AppRunning.
                                   if (Process.GetProcessesByName("OpsCenter").Length == 0 &&
                                       Process.GetProcessesByName("VideoXpert VxPlayer").Length == 0)
                                   {
                                       break;
                                   }
                                   CheckOpsCenterRunning();
                                   CheckVxPlayerRunning();
                               }
                           }

                           // When the instance check fails and this is not an upgrade, the state
                           // is forced to Applying, Canceled is set and the error view is shown
                           // instead of installing.
                           if (!MainWindowViewModel.CheckMultipleInstance() && !MainWindowViewModel.InstallerUpgrade)
                           {
                               BurnInstallationState = BurnInstallationState.Applying;
                               MainWindowViewModel.Canceled = true;
                               MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                               return;
                           }
                           // Runs before installedVersionLarger is read on the next line.
                           MainWindowViewModel.FindInstallerVersion();
                           if (MainWindowViewModel.installedVersionLarger && MainWindowViewModel.IsProductInstalled())
                           {
                               // Downgrade dialog; the return that follows keeps the progress view
                               // from ever being shown.
                               new MessageBoxModel()
                               {
                                   MainWindowViewModel = MainWindowViewModel,
                               }.ShowCustomMessage(ResourceStrings.strDegradeText, "Exit", false, ResourceStrings.strDowngradeHeadText, 300, null, CheckCancel, null, false);
                               Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: [CustomIXMERIA]: A newer version of OpsCenter is already installed");
                               Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: [CustomIXMERIA]: Exiting application");
                               return;
                           }
                       }
                       catch (Exception ex)
                       {
                           // Exceptions from the checks above are only logged, and execution falls
                           // through to the version test and the installation.
                           Bootstrapper.Engine.Log(LogLevel.Verbose, "Starts installation" + ex.ToString());
                       }

                       // An empty or whitespace InstalledVersion skips the multiple-sites check
                       // entirely.
                       if (!string.IsNullOrWhiteSpace(MainWindowViewModel.InstalledVersion))
                       {
                           var installedVersion = new Version(MainWindowViewModel.InstalledVersion);
                           // Accepts versions below 3.5. For example, 2.9 passes on Major < 3, 3.4
                           // passes on Minor 4 < 5, while 3.5 and 4.0 go straight to installation.
                           if (installedVersion.Major < 3 || (installedVersion.Major == 3 && installedVersion.Minor < 5))
                           {
                               if (CheckIfMSAModeIsUsed())
                               {
                                   // Shows the warning view instead of installing; the progress
                                   // view is not reached on this path.
                                   MainWindowViewModel.CurrentView = new MSAWarningView(MainWindowViewModel.MsaWarningViewModel);
                                   return;
                               }
                           }
                       }

                       // The progress view is shown first and then the installation is started on
                       // the shared progress view model.
                       MainWindowViewModel.CurrentView = new InstallerProgressView(MainWindowViewModel.InstallerProgressViewModel);
                       MainWindowViewModel.InstallerProgressViewModel.StartInstallation();
                   }, param => true);
                }
                return _installCommand;
            }
        }
        public ICommand DocumentationCommand
        {
            get
            {
                if (_documentationCommand == null)
                {
                    _documentationCommand = new RelayCommand(param =>
                    {
                        OpenWebLink("https://www.vendor.example/products/video-management-solution-videoxpert/videoxpert-enterprise/");
                    }, param => true);
                }
                return _documentationCommand;
            }
        }
        public ICommand WebLinkCommand
        {
            get
            {
                if (_webLinkCommand == null)
                {
                    _webLinkCommand = new RelayCommand(param =>
                    {
                        OpenWebLink("https://www.vendor.example/");
                    }, param => true);
                }
                return _webLinkCommand;
            }
        }
        public bool EnableUpgrade
        {
            get { return _enableUpgrade; }
            set
            {
                _enableUpgrade = value;
                // The name string must match the property name exactly, or bound controls will not
                // refresh.
                OnPropertyChanged("EnableUpgrade");
            }
        }

        public bool IsLicenseAccepted
        {
            get { return _isLicenseAccepted; }
            set
            {
                _isLicenseAccepted = value;
                OnPropertyChanged("IsLicenseAccepted");
            }
        }

        #endregion
        #region ----Properties
        /// <summary>
        /// Read-only bindings; each get returns the current resource value, so texts follow the
        /// resource culture at read time.
        /// </summary>
        public string InstallerVersion { get { return Utilities.InstallerVersion.Version; } }
        public string HomeScreenWelcomeText { get { return ResourceStrings.strHomeScreenWelcomeText; } }
        public string HomeScreenWizardText { get { return ResourceStrings.strHomeScreenWizardText; } }
        public string HomeScreenVideoXpertDetailsText { get { return ResourceStrings.strHomeScreenVideoXpertDetailsText; } }
        public string HomeScreenVideoXpertDetailsTextDocLink { get { return ResourceStrings.strHomeScreenVideoXpertDetailsTextDocLink; } }
        public string HomeScreenVideoXpertDetailsTextGoto { get { return ResourceStrings.strHomeScreenVideoXpertDetailsTextGoto; } }
        public string HomeScreenVideoXpertDetailsTextLink { get { return ResourceStrings.strHomeScreenVideoXpertDetailsTextLink; } }
        public string HomeScreenVideoXpertDetailsTextDetails { get { return ResourceStrings.strHomeScreenVideoXpertDetailsTextDetails; } }
        public string HomeScreenEULAAcceptText { get { return ResourceStrings.strHomeScreenEULAAcceptText; } }
        public string LicenseAgreementText { get { return ResourceStrings.strLicenseAgreementText; } }
        public string HomeScreenEULAText { get { return ResourceStrings.strHomeScreenEULAText; } }
        public string HomeScreenEULASubText { get { return ResourceStrings.strHomeScreenEULASubText; } }
        public string AdvancedOptionsButtonText { get { return ResourceStrings.strAdvancedOptionsButtonText; } }
        public string HomeScreenButtonExitText { get { return ResourceStrings.strHomeScreenButtonExitText; } }
        public string HomeScreenButtonBeginText { get { return ResourceStrings.strHomeScreenButtonBeginText; } }
        #endregion

        #region ----methodes
        /// <summary>
        /// Shows the Abort/Ignore retry dialog with CheckCancel as its callback, only while a
        /// process named this way exists.
        /// </summary>
        public void CheckOpsCenterRunning()
        {
            if (Process.GetProcessesByName("OpsCenter").Length > 0)
            {
                new MessageBoxModel()
                {
                    MainWindowViewModel = MainWindowViewModel,
                }.ShowCustomMessage(ResourceStrings.strRetryMessageText, "Abort", false, ResourceStrings.strRetryMessageTitle, 300, "Ignore", CheckCancel, null, true);
            }
        }
        /// <summary>
        /// Same dialog as the check above but with the player-specific message, keyed on the second
        /// process name.
        /// </summary>
        public void CheckVxPlayerRunning()
        {
            if (Process.GetProcessesByName("VideoXpert VxPlayer").Length > 0)
            {
                new MessageBoxModel()
                {
                    MainWindowViewModel = MainWindowViewModel,
                }.ShowCustomMessage(ResourceStrings.strStopVxPlayerMessage, "Abort", false, ResourceStrings.strRetryMessageTitle, 300, "Ignore", CheckCancel, null, true);
            }
        }

        private void OpenWebLink(string path)
        {
            // Hands the URL to ProcessStartInfo, which opens it through shell execution.
            Process.Start(new ProcessStartInfo(path));
        }
        /// <summary>
        /// Returns true only when the product's Configuration.xml exists and its first
        /// UseMultipleSites element reads as true.
        /// </summary>
        private bool CheckIfMSAModeIsUsed()
        {
            // Opens the 64-bit registry view explicitly, so a 32-bit process still reads the
            // native HKLM key.
            using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (var key = localKey.OpenSubKey("SOFTWARE\\Dranetia\\OpsCenter"))
                {
                    var commonDataDir = key.GetValue("CommonDataDir");
                    // Uses the CommonDataDir registry value when present, otherwise the default
                    // folder under CommonApplicationData.
                    var opsCenterConfigFolderPath = commonDataDir != null
                        ? commonDataDir.ToString()
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia", "OpsCenter");
                    if (!Directory.Exists(opsCenterConfigFolderPath))
                    {
                        // A missing folder or file counts as the mode not being used.
                        return false;
                    }
                    string opsCenterConfigFilePath = Path.Combine(opsCenterConfigFolderPath, "Configuration.xml");
                    if (!File.Exists(opsCenterConfigFilePath))
                    {
                        return false;
                    }
                    var doc = XElement.Parse(File.ReadAllText(opsCenterConfigFilePath));
                    // The namespace is taken from the root element's last attribute value, so
                    // element lookups match the file's declared default namespace.
                    XNamespace ns = (XNamespace)doc.LastAttribute.Value;
                    // Convert.ToBoolean maps a missing element (null) to false and accepts "true"
                    // or "false" in any case; other text throws FormatException.
                    var multipleActiveServers = Convert.ToBoolean(doc.Elements(ns + "UseMultipleSites").Select(el => el).FirstOrDefault()?.Value);
                    return multipleActiveServers;
                }
            }
        }
        #endregion
    }
}
