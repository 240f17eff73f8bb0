/*
 * Drives the installer's screens and the Burn engine from one view model. The constructor reads
 * the bundle version, builds the child view models and views, compares the installed version from
 * the registry to decide whether upgrade is enabled, and subscribes to the engine's detect and
 * error events. DetectBegin records whether the bundle is installed. DetectComplete combines that
 * state with the silent and upgrade flags to show the home view, start an install, show the modify
 * view, or plan an uninstall. Engine callbacks queue UI work to the bootstrapper's dispatcher, and
 * shutting that dispatcher down ends the run.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using BravaVia.Enums;
using BravaVia.Helpers;
using BravaVia.ViewModels;
using BravaVia.Views;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using BravaVia.Utilities;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;

namespace BravaVia
{
    public class MainWindowViewModel : NotifyPropertyChanged
    {
        #region Public Members
        /// <summary>
        /// Set by FindInstallerVersion from the registry CurrentVersion value; stays null when that
        /// value is missing.
        /// </summary>
        public string InstalledVersion = null;
        /// <summary>
        /// Copy of InstallerInfo taken by FindInstallerVersion for the comparison.
        /// </summary>
        public string currentVersion = null;
        /// <summary>
        /// installedVersionLarger and currentVersionLarger never both end true, because
        /// FindInstallerVersion returns at the first differing component.
        /// </summary>
        public bool installedVersionLarger = false;
        public bool currentVersionLarger = false;
        public bool sameVersion = false;
        public bool _installerUpgrade = false;
        public static bool repairCompleted;
        public static bool uninstallCompleted;
        public static bool _upgradeCustomPath;
        public ProcessState _ixmeRiaRetryState;
        #endregion

        #region Private Members
        /// <summary>
        /// Read once when the instance is created, so ResourceStrings.Culture must already be set;
        /// Run sets it before building the interactive view model.
        /// </summary>
        private string installationTitle = ResourceStrings.strInstallationTitle;
        private bool _canceled;
        private bool _silentInstall;
        private bool _silentInstaller = false;
        private string _installerInfo;
        private string strinstallDir;
        /// <summary>
        /// Static: Run sets it for silent runs before Engine.Detect, and DetectComplete reads it.
        /// </summary>
        private static bool _isUninstall;

        /// <summary>
        /// Static, so every instance shares one current view; the setter raises change only on the
        /// instance it was called on.
        /// </summary>
        static private System.Windows.FrameworkElement _currentView;
        ICommand _closeCommand;
        private Model _model;
        BurnInstallationState _burnInstallationState;
        InstallationMode _installationMode;
        private System.Windows.Visibility _versionVisibility;
        #endregion

        #region Properties
        /// <summary>
        /// Set from the constructor's Issilent argument; DetectComplete reads it to skip the home
        /// and modify screens. Unlike SilentInstall, it raises no change notification.
        /// </summary>
        public bool SilentInstaller
        {
            get { return _silentInstaller; }
            set { _silentInstaller = value; }
        }

        public static bool IsUninstall
        {
            get { return _isUninstall; }
            set { _isUninstall = value; }
        }

        /// <summary>
        /// Raises change so the bound title updates when DetectComplete switches to the
        /// uninstallation title.
        /// </summary>
        public string InstallationTitle
        {
            get { return installationTitle; }
            set
            {
                installationTitle = value;
                OnPropertyChanged("InstallationTitle");
            }
        }

        /// <summary>
        /// Static; DetectComplete sets it to Install or Uninstall depending on whether the bundle
        /// was detected.
        /// </summary>
        public static InstallationMode SelectedInstallationMode
        {
            get; set;
        }

        /// <summary>
        /// Dotted four-part bundle version built by GetBootstrapperVerion; null if the engine
        /// reports no WixBundleVersion.
        /// </summary>
        public string InstallerInfo
        {
            get { return _installerInfo; }
        }

        public string InstalledVersionInfo
        {
            get { return InstalledVersion; }
        }

        public string WindowTitle
        {
            get { return ResourceStrings.strWindowTitle; }
        }

        public string MainWindowScreenWelcomeText
        {
            get { return ResourceStrings.strMainWindowScreenWelcomeText; }
        }

        public bool InstallerUpgrade
        {
            get { return _installerUpgrade; }
            set
            {
                _installerUpgrade = value;
            }
        }

        public static bool IsAbort
        {
            set;
            get;
        }

        /// <summary>
        /// Static; CheckCustomUpgrade fills it from the registry InstallFolder value when a newer
        /// installer finds the product installed.
        /// </summary>
        public static string InstallationDirectory
        {
            set;
            get;
        }
        

        /// <summary>
        /// Static mirror of InstallerHomeViewModel.EnableUpgrade; CheckCustomUpgrade always sets
        /// the two together.
        /// </summary>
        public static bool EnableUpgrade
        {
            set;
            get;
        }

        public bool SilentInstall
        {
            get { return _silentInstall; }
            set
            {
                _silentInstall = value;
                OnPropertyChanged("SilentInstall");
            }
        }

        public ProcessState IXMERIARetryState
        {
            get { return _ixmeRiaRetryState; }
            set { _ixmeRiaRetryState = value; }
        }

        public bool InstallationRetry { get; set; } = false;

        /// <summary>
        /// Process handle
        /// </summary>
        public IntPtr Hwnd { get; set; }

        /// <summary>
        /// Current View
        /// </summary>
        public System.Windows.FrameworkElement CurrentView
        {
            get
            {
                return _currentView;
            }
            set
            {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }

        /// <summary>
        /// Version Visibility
        /// </summary>
        public System.Windows.Visibility VersionVisibility
        {
            get
            {
                return _versionVisibility;
            }
            set
            {
                _versionVisibility = value;
                OnPropertyChanged("VersionVisibility");
            }
        }

        /// <summary>
        /// Installer home view model
        /// </summary>
        public ViewModels.InstallerHomeViewModel InstallerHomeViewModel { get; private set; }

        /// <summary>
        /// Advanced Installation Options view model
        /// </summary>
        public ViewModels.AdvancedInstallationOptionViewModel AdvancedInstallationOptionViewModel { get; private set; }

        /// <summary>
        /// MSA warning view model
        /// </summary>
        public ViewModels.MSAWarningViewModel MsaWarningViewModel { get; private set; }

        /// <summary>
        /// Installer progress view model
        /// </summary>
        public ViewModels.InstallerProgressViewModel InstallerProgressViewModel { get; private set; }

        /// <summary>
        /// Installation success view model
        /// </summary>
        public ViewModels.InstallationSuccessViewModel InstallationSuccessViewModel { get; private set; }

        /// <summary>
        /// Modify installation view model
        /// </summary>
        public ViewModels.ModifyInstallationViewModel ModifyInstallationViewModel { get; private set; }

        /// <summary>
        /// Uninstallation success view model
        /// </summary>
        public ViewModels.UninstallationSuccessViewModel UninstallationSuccessViewModel { get; private set; }

        /// <summary>
        /// Repair success view model
        /// </summary>
        public ViewModels.RepairSuccessViewViewModel RepairSuccessViewViewModel { get; private set; }

        /// <summary>
        /// Error View Model
        /// </summary>
        public ViewModels.ErrorViewModel ErrorViewModel { get; set; }

        /// <summary>
        /// Installer Home View
        /// </summary>
        public InstallerHomeView InstallerHomeView { get; set; }

        /// <summary>
        /// Installation options
        /// </summary>
        public AdvancedInstallationOptionView AdvancedInstallationOptionView { get; set; }

        /// <summary>
        /// Error View
        /// </summary>
        public ErrorView ErrorView { get; private set; }

        /// <summary>
        /// Model 
        /// </summary>
        public Model Model
        {
            get { return _model; }
        }

        /// <summary>
        /// BurnInstallationState
        /// </summary>
        public BurnInstallationState BurnInstallationState
        {
            get { return _burnInstallationState; }
            set
            {
                // Raises change only when the value differs, so assigning the same state twice
                // notifies once.
                if (_burnInstallationState != value)
                {
                    _burnInstallationState = value;
                    OnPropertyChanged("BurnInstallationState");
                }
            }
        }

        /// <summary>
        /// BootstrapperApplication
        /// </summary>
        public BootstrapperApplication Bootstrapper
        {
            get
            {
                return _model.Bootstrapper;
            }
        }

        /// <summary>
        /// Installation Mode
        /// </summary>
        public InstallationMode InstallationMode
        {
            get { return _installationMode; }
            set
            {
                if (_installationMode != value)
                {
                    _installationMode = value;
                    OnPropertyChanged("InstallationMode");
                }
            }
        }

        /// <summary>
        /// Cancel status
        /// </summary>
        public bool Canceled
        {
            get { return _canceled; }
            set
            {
                // Only a change of value acts: it switches InstallationMode to Cancel, notifies,
                // and, unless the engine is Applying, queues a shutdown of the bootstrapper's
                // dispatcher. During Applying no shutdown is queued here.
                if (_canceled != value)
                {
                    _canceled = value;
                    InstallationMode = InstallationMode.Cancel;
                    OnPropertyChanged("Canceled"); {
                        // Queued with BeginInvoke, so the shutdown runs as a later dispatcher work
                        // item rather than inside this setter.
                        if (BurnInstallationState != BurnInstallationState.Applying)
                        {
                            Model.Bootstrapper.Dispatcher.BeginInvoke(new System.Action(() => {
                                Bootstrapper.Dispatcher.InvokeShutdown();
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by DetectPackageComplete to whether that package was already present; stays false if
        /// no such package is reported.
        /// </summary>
        public bool PreviousDecoderStatus { get; set; }

        public string NTPInstallerPath { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Upgrade maps to InstallerUpgrade and Issilent to SilentInstaller; both steer
        /// DetectComplete. The steps below are ordered by what each one reads.
        /// </summary>
        public MainWindowViewModel(Model model, bool Upgrade, bool Issilent)
        {
            _model = model;
            // Stays zero unless something sets Hwnd before ApplyAction hands it to Engine.Apply.
            Hwnd = IntPtr.Zero;
            InstallerUpgrade = Upgrade;
            SilentInstaller = Issilent;

            //InitialState
            BurnInstallationState = BurnInstallationState.Initializing;
            InstallationMode = InstallationMode.Undefined;
            InstallationRetry = false;
            // Must run before CheckCustomUpgrade, because FindInstallerVersion compares against
            // the InstallerInfo set here.
            GetBootstrapperVerion();
            

            //Initialize ViewModel
            InstallerHomeViewModel = new InstallerHomeViewModel(this);
            InstallerProgressViewModel = new InstallerProgressViewModel(this);
            InstallationSuccessViewModel = new InstallationSuccessViewModel(this);
            ModifyInstallationViewModel = new ModifyInstallationViewModel(this);
            RepairSuccessViewViewModel = new RepairSuccessViewViewModel(this);
            UninstallationSuccessViewModel = new UninstallationSuccessViewModel(this);


            // Built once here and reused each time DetectComplete shows the home view.
            InstallerHomeView = new InstallerHomeView(this.InstallerHomeViewModel);
            ErrorViewModel = new ErrorViewModel(this);
            ErrorView = new ErrorView(this.ErrorViewModel);

            // Needs InstallerHomeViewModel, created above, because it sets that view model's
            // EnableUpgrade.
            CheckCustomUpgrade();
            this.AdvancedInstallationOptionViewModel = new AdvancedInstallationOptionViewModel(this);
            // Built once AdvancedInstallationOptionViewModel is assigned after CheckCustomUpgrade.
            AdvancedInstallationOptionView = new AdvancedInstallationOptionView(this.AdvancedInstallationOptionViewModel);
            this.MsaWarningViewModel = new MSAWarningViewModel(this);
            // Subscribed last, after AdvancedInstallationOptionViewModel exists, because
            // DetectPackageComplete writes to it; detect events arrive only after Run calls
            // Engine.Detect.
            InitializeEvents();
        }

        public MainWindowViewModel()
        { }

        /// <summary>
        /// getBootstrapperVersion
        /// </summary>
        private void GetBootstrapperVerion()
        {
            Version installingVersion = Bootstrapper.Engine.VersionVariables["WixBundleVersion"];
            if (installingVersion != null)
            {
                StringBuilder installerVersion = new StringBuilder();
                installerVersion.Append(installingVersion.Major);
                installerVersion.Append(".");
                installerVersion.Append(installingVersion.Minor);
                installerVersion.Append(".");
                installerVersion.Append(installingVersion.Build);
                installerVersion.Append(".");
                installerVersion.Append(installingVersion.Revision);
                // Stored both in InstallerVersion.Version and in _installerInfo, which
                // InstallerInfo returns.
                InstallerVersion.Version = installerVersion.ToString();
                _installerInfo = InstallerVersion.Version;
            }
        }

        /// <summary>
        /// Records the action on Model.PlannedAction before asking the engine to plan; an exception
        /// from either step is logged and swallowed, so callers get no signal.
        /// </summary>
        public void PlanAction(LaunchAction action)
        {
            try
            {
                this.Model.PlannedAction = action;
                this.Model.Bootstrapper.Engine.Plan(action);
            }
            catch (Exception ex)
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + ex.ToString());
            }
        }


        /// <summary>
        /// Hwnd goes to the engine as the parent window handle; exceptions are logged and swallowed
        /// as in PlanAction.
        /// </summary>
        public void ApplyAction()
        {
            try
            {
                this.Model.Bootstrapper.Engine.Apply(this.Hwnd);
            }
            catch (Exception ex)
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + ex.ToString());
            }
        }

        /// <summary>
        /// Called once from the constructor; a second call would subscribe each handler twice.
        /// </summary>
        public void InitializeEvents()
        {
            Bootstrapper.DetectBegin += this.DetectBegin;
            Bootstrapper.DetectPackageComplete += this.DetectPackageComplete;
            Bootstrapper.DetectComplete += this.DetectComplete;
            Bootstrapper.Error += this.ExecuteError;
        }


        /// <summary>
        /// Only one package id is handled, compared case-sensitively. Its detected state sets
        /// PreviousDecoderStatus and seeds the advanced options' IsEnhancedDecoder, so that choice
        /// starts checked when the package is already present.
        /// </summary>
        private void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            if (e.PackageId.Equals("TightVncPackage"))
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]:  Found tight vnc package. Checking if its already present or not.");
                PreviousDecoderStatus = (e.State == PackageState.Present) ? true : false;
                AdvancedInstallationOptionViewModel.IsEnhancedDecoder = PreviousDecoderStatus;
                Bootstrapper.Engine.Log(LogLevel.Verbose, string.Format("{0} Tight vnc package is {1}. Previous decoder status is {2}", "[CustomIXMERIA]: ", e.State, PreviousDecoderStatus));
            }
        }

        /// <summary>
        /// Branches on the state DetectBegin set: NotPresent leads to the install flow, any other
        /// state to uninstall or modify. UI work is queued to the bootstrapper's dispatcher, and
        /// exceptions are logged without rethrowing.
        /// </summary>
        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            try
            {
                if (BurnInstallationState == BurnInstallationState.NotPresent)
                {
                    if(WindowsVersion.Version.GetWindowsVersion() == WindowsVersion.Enums.WindowsOsVersion.WindowsServer2016)
                    {
                        // Only pre-3.1 installs on Server 2019 or 2022 (which WindowsVersion reports
                        // as WindowsServer2016) have their time-server address read for carry-over. A key with no CurrentVersion yields 0.0,
                        // which also passes this test.
                        if(this.Model.GetInstalledOpsCenterVersion() != null &&
                           this.Model.GetInstalledOpsCenterVersion() != null &&
                           this.Model.GetInstalledOpsCenterVersion() < new Version(3,1) )
                        {
                            // The address is stored on the model, and InstallationSuccessViewModel
                            // turns it into display text.
                            this.Model.NtpServerAddress = NTPInstaller.ReadAndPrepareServerAddressFromMeinbergNTPToWTS();
                            Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + this.Model.NtpServerAddress);
                            this.InstallationSuccessViewModel.PrepareNtpAddressText();
                        }
                    }

                    // Queued rather than run inline; the lambda runs on the dispatcher started in
                    // Run.
                    this.Model.Bootstrapper.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Set before the silent check, so silent and interactive runs both record
                        // Install.
                        SelectedInstallationMode = InstallationMode.Install;
                        if (SilentInstaller)
                        {
                            // A silent uninstall of a bundle that is not installed has nothing to
                            // do, so the run ends; a silent install starts at once without showing
                            // a view.
                            if (IsUninstall)
                                Bootstrapper.Dispatcher.InvokeShutdown();
                            else
                                InstallerProgressViewModel.StartInstallation();
                            return;
                        }
                            
                        // Interactive run: show the home view built in the constructor.
                        CurrentView = InstallerHomeView;
                    }));
                }
                else
                {
                    // Installed bundle: hide the version display and retitle for uninstallation
                    // before choosing a path.
                    VersionVisibility = System.Windows.Visibility.Collapsed;
                    InstallationTitle = ResourceStrings.strUninstallationTitle;
                    this.Model.Bootstrapper.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Embedded upgrade runs and silent runs act without user input; only
                        // interactive runs reach the modify view below.
                        if (InstallerUpgrade || SilentInstaller)
                        {
                                // If Canceled is already set, for example by ExecuteError after an
                                // engine error, the run ends without planning.
                                if (Canceled)
                                {
                                    Bootstrapper.Dispatcher.InvokeShutdown();
                                    return;
                                }
                                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: Entering Upgrade /Silent process");
                            // Without an upgrade, a queued uninstall replaces the plan and apply
                            // below: it plans, PlanComplete applies and ApplyComplete ends the run.
                            if (!Model.Upgrade)
                            {
                                this.Model.Bootstrapper.Dispatcher.BeginInvoke(new System.Action(() =>
                                {

                                    // The progress view model is put into uninstall mode and
                                    // started before the plan is requested.
                                    InstallerProgressViewModel.InstallationMode = InstallationMode.Uninstall;
                                    InstallerProgressViewModel.StartUniInstallation();
                                    PlanAction(LaunchAction.Uninstall);
                                    return;
                                }));
                                return;
                            }
                            // Plan is called before Apply here; swapping these two changes what
                            // the engine executes.
                            PlanAction(LaunchAction.Uninstall);
                            ApplyAction();
                            // Ends the dispatcher loop after Apply is requested; Run then calls
                            // Engine.Quit.
                            Bootstrapper.Dispatcher.InvokeShutdown();
                            return;
                        }
                            // Interactive run on an installed bundle: record Uninstall and show a
                            // newly built modify view.
                            SelectedInstallationMode = InstallationMode.Uninstall;
                            CurrentView = new ModifyInstallationView(this.ModifyInstallationViewModel);
                    }));
                }
            }
            catch (Exception ex)
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + ex.ToString());
            }
        }

        /// <summary>
        /// Runs at the start of detection and sets the state that DetectComplete branches on;
        /// PlannedAction is reset to Unknown until PlanAction records an action.
        /// </summary>
        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            try
            {
                if (e.Installed == true)
                {
                    BurnInstallationState = BurnInstallationState.Present;
                }
                else
                {
                    BurnInstallationState = BurnInstallationState.NotPresent;
                }
                this.Model.PlannedAction = LaunchAction.Unknown;
            }
            catch (Exception ex)
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + ex.ToString());
            }
        }

        /// <summary>
        /// Locks on this instance, so two error callbacks cannot both pass the ErrorHandled check.
        /// Only the first error sets Canceled, whose setter switches to Cancel mode and, outside
        /// Applying, shuts down the dispatcher. ErrorHandled is backed by a static field on Model,
        /// so the flag is shared across models.
        /// </summary>
        private void ExecuteError(object sender, ErrorEventArgs e)
        {
            lock (this)
            {
                try
                {
                    string message = e.ErrorMessage;
                    if (!Model.ErrorHandled)
                    {
                        Model.ErrorHandled = true;
                        Canceled = true;
                    }
                }

                catch (Exception ex)
                {
                    Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + ex.ToString());
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Close the application
        /// </summary>
        public ICommand CloseCommand
        {
            // Created on first read and reused afterwards; its CanExecute always returns true.
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(param =>
                    {
                        lock (this)
                        {
                            // Only a Yes answer shuts down; the lock on this instance is held
                            // while the message box is open.
                            if (MessageBox.Show("Are you sure you want to quit?", "Close",MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            {
                                Application.Current.Dispatcher.InvokeShutdown();
                            }
                        }
                    },
                    param => true);
                }
                return _closeCommand;
            }
        }
        #endregion

        #region Helper Methods
        public bool CheckMultipleInstance()
        {
            return true;
        }

        /// <summary>
        /// Check the previous version of CustomIXMERIA installer
        /// Version installed can be compared with the current installer version
        /// Makes the decision on the Installation mode
        /// </summary>
        public void FindInstallerVersion()
        {
            // Reads CurrentVersion from the 64-bit HKLM view; if it is absent, no flag is set and
            // InstalledVersion stays null.
            var versionObject = ReadRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\Dranetia\OpsCenter", @"CurrentVersion", true);

            if (versionObject != null)
            {
                InstalledVersion = versionObject.ToString();
                currentVersion = InstallerInfo;
                if ((!String.IsNullOrEmpty(InstalledVersion)) && (!String.IsNullOrEmpty(currentVersion)))
                {
                    String[] versionCurrent = InstalledVersion.Split('.');
                    String[] versionNew = currentVersion.Split('.');
                    for (int i = 0; i < versionCurrent.Count(); i++)
                    {
                        // A non-numeric component makes Convert.ToInt32 throw out of this method,
                        // and through the constructor into Run's catch.
                        if (Convert.ToInt32(versionCurrent[i]) > Convert.ToInt32(versionNew[i]))
                        {
                            installedVersionLarger = true;
                            return;
                        }
                        else if (Convert.ToInt32(versionCurrent[i]) < Convert.ToInt32(versionNew[i]))
                        {
                            currentVersionLarger = true;
                            return;
                        }
                        else
                        {
                            sameVersion = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the version of installer with that of already installed IXMERIA
        /// Based on the version, Enables/Disables the upgrade button
        /// </summary>
        public void CheckCustomUpgrade()
        {
            // Decides EnableUpgrade from FindInstallerVersion's flags. A newer installer over an
            // installed product disables it and carries the existing InstallFolder into the engine
            // variable. Every other case enables it: an older installer, the same version, or no
            // installed version.
            FindInstallerVersion();
            if (currentVersionLarger && IsProductInstalled())
            {
                InstallerHomeViewModel.EnableUpgrade = false;
                EnableUpgrade = false;
                // Reads the same key and 64-bit view that IsProductInstalled checked. A folder
                // such as D:\App becomes both InstallationDirectory and the InstallFolder engine
                // variable.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Dranetia\OpsCenter"))
                {
                    if (key != null)
                    {
                        var versionObject = key.GetValue("InstallFolder");
                        if (versionObject != null)
                        {
                            strinstallDir = versionObject.ToString();
                            InstallationDirectory = strinstallDir;
                            this.Model.Bootstrapper.Engine.StringVariables["InstallFolder"] = InstallationDirectory;
                        }
                    }
                }
            }
            else
            {
                InstallerHomeViewModel.EnableUpgrade = true;
                EnableUpgrade = true;
            }

            if (installedVersionLarger)
            {
                InstallerHomeViewModel.EnableUpgrade = true;
                EnableUpgrade = true;
            }
        }

        /// <summary>
        /// Treats the product as installed whenever the InstallFolder value exists in the 64-bit
        /// HKLM view, whatever that value holds.
        /// </summary>
        public bool IsProductInstalled()
        {
            var versionObject = ReadRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\Dranetia\OpsCenter", @"InstallFolder", true);

            if (versionObject != null)
                return true;

            return false;
        }

        private object ReadRegistryValue(RegistryHive hive, string regPath, string regKey, bool reg64Bit = false)
        {

            // reg64Bit picks the registry view, false for 32-bit and true for 64-bit. A missing
            // subkey yields null through the ?. operator instead of throwing.
            using (RegistryKey key = RegistryKey.OpenBaseKey(hive, reg64Bit == false ? RegistryView.Registry32 : RegistryView.Registry64))
            {
                return key.OpenSubKey(regPath)?.GetValue(regKey, null);
            }
        }
        #endregion
    }
}
