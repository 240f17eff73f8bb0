/*
 * Backs the success page shown after setup finishes, including the follow-up steps for time
 * synchronisation. At construction it picks the NTP note for the running Windows version and
 * records whether a separate NTP installer should be offered. IsTimeTextVisible reruns a chain of
 * checks on the installed and installer versions on every read. PrepareNtpAddressText turns the
 * model's NTP address list into display text and allows migration on Windows 10 and Server 2016;
 * the migrate command then runs an elevated helper executable with those addresses and uses its
 * exit code to decide what stays visible. The other commands close the bootstrapper or launch the
 * NTP installer at the path the main view model holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using BravaVia.Utilities;
using WindowsVersion.Enums;
using WindowsVersion;


namespace BravaVia.ViewModels
{
    /// <summary>
    /// View model for installation success page
    /// </summary>
    public class InstallationSuccessViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Set only in the constructor, so the NTP note reflects the OS detected when the view
        /// model was created.
        /// </summary>
        private string m_meinbergNTPText;
        private ICommand m_installCloseCommand;
        private ICommand m_executeNTPInstallerCommand;
        private ICommand m_migrateNtpSettings;
        private string m_ntpServerAddressText;
        private bool m_isMigrationAllowed;

        /// <summary>
        /// Set true when there are addresses to migrate or when a migration fails, and false after
        /// the helper exits with zero or a positive code; the view's converter uses it to choose
        /// which controls are shown.
        /// </summary>
        private bool m_isButtonOrTextBlockVisible;
        /// <summary>
        /// Binds to HighLighing converter to show text blocks and buttons based on need
        /// </summary>
        public bool IsButtonOrTextBlockVisible 
        {  
            get { return m_isButtonOrTextBlockVisible;}
            private set 
            {
                m_isButtonOrTextBlockVisible = value;
                OnPropertyChanged("IsButtonOrTextBlockVisible");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainViewModel"></param>
        public InstallationSuccessViewModel(MainWindowViewModel mainViewModel) : base(mainViewModel)
        {
            // Besides returning the text, this call sets the flag that says whether the NTP
            // installer is offered, which the visibility checks read later.
            m_meinbergNTPText = GetMeinbergNtpTextCorrespondingToOsVersion();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets home screen construct text
        /// </summary>
        public string HomeScreenWelcomeText
        {
            get { return ResourceStrings.strHomeScreenWelcomeText; }
        }
        /// <summary>
        /// Gets close button text for Installer Success home screen
        /// </summary>
        public string CloseButtonText
        {
            get { return ResourceStrings.strCloseButtonText; }
        }
        /// <summary>
        /// Gets installation success text
        /// </summary>
        public string InstallationSuccessText
        {
            get { return ResourceStrings.strInstallationSuccessText; }
        }
        /// <summary>
        /// Install finish header text
        /// </summary>
        public string InstallFinish
        {
            get { return ResourceStrings.strInstallFinishHeader; }
        }
        /// <summary>
        /// Finish install text
        /// </summary>
        public string FinishInstallText
        {
            get { return ResourceStrings.strInstallFinishText; }
        }
        /// <summary>
        /// Gets Meinberg NTP text
        /// </summary>
        public string MeinbergNTPText
        {
            get { return m_meinbergNTPText; }
        }
        /// <summary>
        /// is time text visible
        /// </summary>
        public bool IsTimeTextVisible
        {
            // Computed on each read with no change notification, so the view sees a new value only
            // when it reads the property again.
            get { return DoTimeTextNeedToBeDisplayed(); }
        }
        /// <summary>
        /// Gets whether Meinberg NTP is to be installed
        /// </summary>
        public bool InstallMeinberg { get; protected set; }
        /// <summary>
        /// Gets Meinberg installation message
        /// </summary>
        public string MeinbergInstallationMessage
        {
            get { return ResourceStrings.strMeinbergInstallationMessage; }
        }
        /// <summary>
        /// Gets migrate NTP settings text 
        /// </summary>
        public string MigrateNtpSettingsText {get { return ResourceStrings.strMigrateNtpSettingsText; } }

        /// <summary>
        /// Gets NTP server address
        /// </summary>
        public string NtpServerAddressText { get { return m_ntpServerAddressText; } private set { m_ntpServerAddressText = value; OnPropertyChanged("NtpServerAddressText"); } }
        
        /// <summary>
        /// Gets update text for NTP server
        /// </summary>
        public string NtpServerAddressUpdateSuccessful { get { return ResourceStrings.strNtpServerAddressUpdateSuccessful; } }
        
        /// <summary>
        /// Gets if migration is allowed
        /// </summary>
        public bool IsMigrationAllowed { get { return m_isMigrationAllowed; } private set { m_isMigrationAllowed = value; OnPropertyChanged("IsMigrationAllowed");}}
        
    
        #endregion

        #region Public Methods
        /// <summary>
        /// Prepares text for NTP address
        /// </summary>
        public void PrepareNtpAddressText()
        {
            // Null, empty or whitespace-only addresses turn migration off but leave
            // IsButtonOrTextBlockVisible as it was.
            if (!string.IsNullOrWhiteSpace(Model.NtpServerAddress))
            {
                // Entries are separated by spaces, and only the part before the first comma of
                // each entry is kept. For "a,1 b,2" the fold gives ", a" and then ", a, b";
                // trimming the commas and then the spaces yields "a, b".
                var agg = Model.NtpServerAddress.Split(' ')
                    .Aggregate(string.Empty, (current, addressPair) => current + ", " + addressPair.Split(',')[0]);
                
                // Culture is passed so the resource template is formatted with the resources'
                // culture.
                NtpServerAddressText = String.Format(ResourceStrings.Culture, ResourceStrings.strNtpServerAddressText, agg.Trim(',').Trim());
                
                // Migration is offered only on Windows 10 and Windows Server 2016.
                IsMigrationAllowed = WindowsVersion.Version.GetWindowsVersion() == WindowsOsVersion.Windows10 ||
                                     WindowsVersion.Version.GetWindowsVersion() == WindowsOsVersion.WindowsServer2016;
                
                // The migration controls are shown whenever addresses exist, before any migration
                // has run.
                IsButtonOrTextBlockVisible = true;
    
            }
            else
            {
                IsMigrationAllowed = false;
            }
        }
        #endregion

        #region Public Command Properties
        /// <summary>
        /// Install close command
        /// </summary>
        public ICommand InstallCloseCommand
        {
            get
            {
                if (m_installCloseCommand == null)
                {
                    m_installCloseCommand = new RelayCommand(
                        param =>
			            {
                            // The shutdown is queued on the bootstrapper's dispatcher rather than
                            // run inside the command handler.
                            this.Model.Bootstrapper.Dispatcher.BeginInvoke((Action)(() => 
                            {
                                Bootstrapper.Dispatcher.InvokeShutdown(); 
                            }));
                        },
                        param => true);
                }
                return m_installCloseCommand;
            }
        }
        /// <summary>
        /// Execute Ntp installer command
        /// </summary>
        public ICommand ExecuteNTPInstallerCommand
        {
            get
            {
                if (m_executeNTPInstallerCommand == null)
                {
                    m_executeNTPInstallerCommand = new RelayCommand(
                        param =>
                        {
                            // The command runs whatever path the main view model holds; it does
                            // not consult the OS or the version checks behind IsTimeTextVisible.
                            NTPInstaller.ExecuteInstaller(MainWindowViewModel.NTPInstallerPath);
                        },
                        param => true);
                }
                return m_executeNTPInstallerCommand;
            }
        }
        /// <summary>
        /// Brings option to migrate NTP settings
        /// </summary>
        public ICommand MigrateNtpSettings
        {
            get
            {
                return m_migrateNtpSettings ?? (m_migrateNtpSettings 
                    = new RelayCommand(param => MigrateSettings(), param => true));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Migrates settings from MSA Calendar to Windows time service
        /// </summary>
        private void MigrateSettings()
        {
            try
            {
                // The helper is looked up next to the running assembly; if it is missing, the
                // method returns without changing any state.
                var exeFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly()
                                                .Location), "MigrateNtpSettings.exe");
               
                if (File.Exists(exeFile))
                {
                    // The raw NtpServerAddress string, not the shortened display text, becomes the
                    // argument line. The runas verb asks Windows for elevation, and verbs take
                    // effect only with UseShellExecute set to true.
                    var exeToRun = new ProcessStartInfo(exeFile)
                                       {
                                           Arguments = Model.NtpServerAddress,
                                           WindowStyle = ProcessWindowStyle.Hidden,
                                           CreateNoWindow = true,
                                           UseShellExecute = true,
                                           Verb = "runas"
                                       };
                    var exeProcess = new Process { StartInfo = exeToRun };
                    // WaitForExit blocks the calling thread until the helper ends.
                    exeProcess.Start();
                    exeProcess.WaitForExit();

                    // A negative exit code keeps the controls visible; zero or a positive code
                    // hides them.
                    IsButtonOrTextBlockVisible = exeProcess.ExitCode < 0;
                    
                    // ExitCode is read before Close, because Close releases the process handle
                    // that ExitCode relies on.
                    exeProcess.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a refused elevation prompt, leaves the controls visible,
                // logs the exception as an error and shows the failed-to-update message.
                IsButtonOrTextBlockVisible = true;

                Model.Engine.Log(LogLevel.Error, ex.ToString());
                new MessageBoxModel()
                {
                    MainWindowViewModel = this.MainWindowViewModel
                }.ShowCustomMessage(ResourceStrings.strFailedToUpdateWindowsTimeService, "OK", false,
                    ResourceStrings.strMigrateNtpSettingsText, 300, "", null, null, false);

            }
        }

        /// <summary>
        /// Gets Meinberg ntp text if a specific OS 
        /// </summary>
        /// <returns>Meinberg installation message</returns>
        private string GetMeinbergNtpTextCorrespondingToOsVersion()
        {
            // Versions outside both groups return an empty string and leave the flag at its
            // default of false; the empty note then makes IsTimeTextVisible false.
            switch (WindowsVersion.Version.GetWindowsVersion())
            {
                case WindowsOsVersion.Windows7:
                case WindowsOsVersion.Windows81:
                case WindowsOsVersion.WindowsServer2008R2:
                case WindowsOsVersion.WindowsServer2012R2:
                    InstallMeinberg = true; 
                    return ResourceStrings.strMeinbergNTPTextForWindowsVersionLessThan10And2016;
                case WindowsOsVersion.WindowsServer2016:
                case WindowsOsVersion.Windows10:
                    InstallMeinberg = false;
                    return ResourceStrings.strMeinbergNTPTextForWindowsVersionGreaterThan10And2016;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Determines time text needs to be displayed
        /// </summary>
        /// <returns>True or False</returns>
        private bool DoTimeTextNeedToBeDisplayed()
        {
            // The checks run in order and the first one that matches decides. For example, with
            // the flag false and no installed version recorded, the text is hidden at once.
            if (!InstallMeinberg && string.IsNullOrWhiteSpace(MainWindowViewModel.InstalledVersionInfo))
            {
                return false;
            }
            // An empty NTP note, as on an unrecognised OS, hides the text.
            if (string.IsNullOrWhiteSpace(m_meinbergNTPText))
            {
                return false;
            }
            // The text is hidden when the installed product is not older than this installer.
            if (IsInstalledVersionGreaterThanOrEqualToInstallerVersion())
            {
                return false;
            }
            // The text is hidden when the installed product is at version 3.1 or later.
            if (IsInstalledVersionGreaterThan31())
            {
                return false;
            }
            // On Windows 10 and Server 2016 the text is shown once the version checks pass, since
            // there is no separate installer to look for.
            if (!InstallMeinberg)
            {
                return true;
            }
            
            // The installed-NTP query runs once for this log line and again for the result.
            Bootstrapper.Engine.Log(LogLevel.Verbose, String.Format("{0}[Is NTP already installed] {1}", "[CustomIXMERIA]: ", NTPInstaller.IsNTPAlreadyInstalled()));
            return !NTPInstaller.IsNTPAlreadyInstalled();
        }

        /// <summary>
        /// Determines if installed version is greater than 3.1
        /// </summary>
        /// <returns>True or False</returns>
        private bool IsInstalledVersionGreaterThan31()
        {
            // Both strings must be present even though only the installed version is parsed;
            // otherwise the result is false.
            if (string.IsNullOrWhiteSpace(MainWindowViewModel.InstalledVersionInfo) || string.IsNullOrWhiteSpace(MainWindowViewModel.InstallerInfo))
            {
                return false;
            }

            var fullVersionDisplay = MainWindowViewModel.InstalledVersionInfo.Split('.');

            // Returns true when major.minor is 3.1 or above: "3.1.5" gives true, "2.9" gives false
            // and "4.0" gives true. The minor part is read only when the major part is 3, and
            // non-numeric parts throw FormatException.
            return Convert.ToInt32(fullVersionDisplay[0]) > 3 || Convert.ToInt32(fullVersionDisplay[0]) == 3 && Convert.ToInt32(fullVersionDisplay[1]) >= 1 ;
        }
        /// <summary>
        /// Determines if installed version is greater than or equal to installer version
        /// </summary>
        /// <returns>True or False</returns>
        private bool IsInstalledVersionGreaterThanOrEqualToInstallerVersion()
        {
            if (string.IsNullOrWhiteSpace(MainWindowViewModel.InstalledVersionInfo) || string.IsNullOrWhiteSpace(MainWindowViewModel.InstallerInfo))
            {
                return false;
            }

            string[] currentVersion = MainWindowViewModel.InstalledVersionInfo.Split('.');
            string[] devVersion = MainWindowViewModel.InstallerInfo.Split('.');
            
            // Major and minor are compared separately, and each must be at least the installer's
            // value. Installed "3.2" against installer "3.1" gives true, while "3.0" against "3.1"
            // gives false. Any parts after the minor number are ignored.
            return Convert.ToInt32(currentVersion[0]) >= Convert.ToInt32(devVersion[0]) && Convert.ToInt32(currentVersion[1]) >= Convert.ToInt32(devVersion[1]);
        }
        #endregion
    }
}
