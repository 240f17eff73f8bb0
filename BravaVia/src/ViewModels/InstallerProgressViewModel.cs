/*
 * Drives the progress screen of a WiX Burn bootstrapper application by subscribing to the engine's
 * plan, cache, execute, apply, error and shutdown events and turning them into bindable title,
 * message and percentage properties. The cache, package, MSI-message, progress and apply handlers
 * read MainWindowViewModel.Canceled under lock(this) and answer Cancel once the run is canceled.
 * This lets a cancel from the UI or from an MSI error stop the engine at its next callback. The
 * overall Progress is the average of a cache share and an execute share, which are kept in two
 * fields. When apply completes, the handler records the result and tidies a settings file and
 * registry keys. It then either shuts the dispatcher down or switches the main window to a
 * success, restart or error view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.SymbolStore;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.RightsManagement;
using System.Security.Principal;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using BravaVia.Helpers;
using BravaVia.Resources.ResourceStrings;
using BravaVia.Utilities;
using BravaVia.Views;

namespace BravaVia.ViewModels
{
    /// <summary>
    /// The view model behind the installer progress screen. The constructor builds the
    /// mode-dependent strings first. It then follows the main view model's property changes so the
    /// strings track later mode changes, hooks the engine events and builds the MSI message table.
    /// </summary>
    public class InstallerProgressViewModel : ViewModelBase
    {
        #region Fields and constants
        /// <summary>
        /// The cache half of Progress. OnCacheAcquireProgress sets it to the engine's overall
        /// percentage divided by the package count, and CacheAcquireComplete sets it to 100.
        /// </summary>
        private int _cacheProgress;

        /// <summary>
        /// The execute half of Progress, taken straight from ExecuteProgress's overall percentage.
        /// </summary>
        private int _executeProgress;
        private int _packageProgress;
        private string _title;
        private string _subtitle;
        private string _packageName;
        /// <summary>
        /// Filled by ApplyComplete only when the apply status is non-zero; it holds the Win32
        /// message text and the status as eight hex digits.
        /// </summary>
        public string ErrorMessage;
        private ICommand _cancelnstallerCommand;
        private string _packageMessage;
        private int _progress;
        /// <summary>
        /// Set by ApplyComplete from the engine's restart result. It is read by the Shutdown
        /// handler and by the view choice for a finished uninstall, repair or install.
        /// </summary>
        private bool _restartRequired;
        /// <summary>
        /// Set to true by InitializeEvents and cleared after the first successful source redirect,
        /// so BootstrapperOnResolveSource retries acquisition at most once.
        /// </summary>
        private bool _shouldRetry;

        #endregion

        #region Constructor
        public InstallerProgressViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
            BuildStrings();
            MainWindowViewModel.PropertyChanged += MainWindowViewModel_PropertyChanged;
            InitializeEvents();
            InitializeMSIMessages();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Title and Subtitle raise PropertyChanged only on a real change; BuildStrings is their
        /// only writer here.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        public string Subtitle
        {
            get { return _subtitle; }
            set
            {
                if (_subtitle != value)
                {
                    _subtitle = value;
                    OnPropertyChanged("Subtitle");
                }
            }
        }
        /// <summary>
        /// Unlike Title, this raises PropertyChanged on every set, even for the same value;
        /// OnExecuteProgress feeds it the current package's percentage.
        /// </summary>
        public int PackageProgress
        {
            get { return _packageProgress; }
            set
            {
                _packageProgress = value;
                OnPropertyChanged("PackageProgress");
            }
        }

        /// <summary>
        /// Starts as the initialize text from InitializeEvents. It then shows "&lt;package&gt;
        /// processing" from ExecutePackageBegin and the translated MSI action text from
        /// ConvertMsiMessages.
        /// </summary>
        public string PackageMessage
        {
            get => _packageMessage;
            set
            {
                _packageMessage = value;
                OnPropertyChanged("PackageMessage");
            }
        }

        /// <summary>
        /// The overall bar value, always written as (_cacheProgress + _executeProgress) / 2 with
        /// integer division, so 0–100 when both halves are in range.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Every assignment is logged, even an unchanged one, but PropertyChanged fires only on a
        /// change; ApplyBegin clears it with "".
        /// </summary>
        public string PackageName
        {
            get { return _packageName; }
            set
            {
                Log("Package name = " + value);
                if (_packageName != value)
                {
                    _packageName = value;
                    OnPropertyChanged("PackageName");
                }
            }
        }

        public string InProgressText => Resources.ResourceStrings.Resources.strInProgressText;

        public string CancelButtonText => Resources.ResourceStrings.Resources.strCancelButtonText;

        /// <summary>
        /// Repair and Install get their own headings; every other mode, including Uninstall, Cancel
        /// and any unknown value, falls through to the uninstall heading.
        /// </summary>
        public string ProgressScreenHeadText
        {
            get
            {
                if (MainWindowViewModel.SelectedInstallationMode == Enums.InstallationMode.Repair)
                    return Resources.ResourceStrings.Resources.strProgressScreenHeadRepairText;
                if (MainWindowViewModel.SelectedInstallationMode == Enums.InstallationMode.Install)
                    return Resources.ResourceStrings.Resources.strProgressScreenHeadText;
                return Resources.ResourceStrings.Resources.strProgressScreenHeadUnistallText;
            }
        }

        /// <summary>
        /// List of MSI Messages 
        /// </summary>
        public Dictionary<string, string> MsiMsgCollection { get; set; }

        /// <summary>
        /// The command is created on first read and reused afterwards; its CanExecute always
        /// returns true. Running it only shows the exit confirmation and hands CheckCancel to the
        /// message box as its callback; it sets no cancel flag itself.
        /// </summary>
        public ICommand CancelnstallerCommand
        {
            get
            {
                if (_cancelnstallerCommand == null)
                    _cancelnstallerCommand = new RelayCommand(param => 
                    {
                        new MessageBoxModel{MainWindowViewModel = MainWindowViewModel}.ShowCustomMessage(Resources.ResourceStrings.Resources.strMessageDialogExitText, "Exit", false, Resources.ResourceStrings.Resources.strMessageDialogExitTitleText, 300, "Cancel", CheckCancel);
                    }, 
                    
                    param => 
                    {
                        return true;
                    });
                return _cancelnstallerCommand;
            }
        }

        /// <summary>
        /// Only the "InstallationMode" notification rebuilds Title and Subtitle; every other
        /// property name is ignored.
        /// </summary>
        private void MainWindowViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "InstallationMode":
                    BuildStrings();
                    break;
            }
        }

        /// <summary>
        /// Install, uninstall and repair insert the bundle's display name into a localized format
        /// string. Cancel uses a fixed text, and any other enum value gets the unknown-state title
        /// with an empty subtitle.
        /// </summary>
        private void BuildStrings()
        {
            switch (MainWindowViewModel.SelectedInstallationMode)
            {
                case Enums.InstallationMode.Install:
                    Title = Resources.ResourceStrings.Resources.strInstalling;
                    Subtitle = string.Format(Resources.ResourceStrings.Resources.strPleaseWaitWhileInstalling, Model.BundleInfo.BundleAttributes.DisplayName);
                    break;
                case Enums.InstallationMode.Uninstall:
                    Title = Resources.ResourceStrings.Resources.strUninstalling;
                    Subtitle = string.Format(Resources.ResourceStrings.Resources.strPleaseWaitWhileUninstalling, Model.BundleInfo.BundleAttributes.DisplayName);
                    break;
                case Enums.InstallationMode.Repair:
                    Title = Resources.ResourceStrings.Resources.strRepairing;
                    Subtitle = string.Format(Resources.ResourceStrings.Resources.strPleaseWaitWhileRepairing, Model.BundleInfo.BundleAttributes.DisplayName);
                    break;
                case Enums.InstallationMode.Cancel:
                    Title = Resources.ResourceStrings.Resources.strCanceling;
                    Subtitle = Resources.ResourceStrings.Resources.strPleaseWaitWhileCanceling;
                    break;
                default:
                    Title = Resources.ResourceStrings.Resources.strInstallationStateUnknown;
                    Subtitle = "";
                    break;
            }
        }

        /// <summary>
        /// Keys are English MSI ActionStart descriptions and values are the matching localized
        /// resource strings; ConvertMsiMessages matches the keys by substring, not by equality.
        /// </summary>
        private void InitializeMSIMessages()
        {
            MsiMsgCollection = new Dictionary<string, string>
            {
                {"Computing space requirements", Resources.ResourceStrings.Resources.strSpaceRequirements},
                {"Configuring Windows Firewall",Resources.ResourceStrings.Resources.strConfiguringWindowsFirewall},
                {"Copying new files",Resources.ResourceStrings.Resources.strCopyingNewFiles},
                {"Creating folders",Resources.ResourceStrings.Resources.strCreatingFolders},
                {"Creating shortcuts",Resources.ResourceStrings.Resources.strCreatingShortcuts},
                {"Deleting services",Resources.ResourceStrings.Resources.strDeletingServices},
                {"Evaluating launch conditions",Resources.ResourceStrings.Resources.strEvaluatingLaunchConditions},
                {"Generating script operations for action",Resources.ResourceStrings.Resources.strGeneratingScriptOperations},
                {"Installing Windows Firewall configuration",Resources.ResourceStrings.Resources.strInstallingWindowsFirewall},
                {"Installing new services",Resources.ResourceStrings.Resources.strInstallingNewServices},
                {"Migrating feature states from related applications",Resources.ResourceStrings.Resources.strMigratingFeatureStates},
                {"Publishing Product Features",Resources.ResourceStrings.Resources.strPublishingProductFeatures},
                {"Publishing product information",Resources.ResourceStrings.Resources.strPublishingProductInformation},
                {"Registering product",Resources.ResourceStrings.Resources.strRegisteringProduct},
                {"Registering user",Resources.ResourceStrings.Resources.strRegisteringUser},
                {"Removing applications",Resources.ResourceStrings.Resources.strRemovingApplications},
                {"Removing backup files",Resources.ResourceStrings.Resources.strRemovingBackupFiles},
                {"Removing files",Resources.ResourceStrings.Resources.strRemovingFiles},
                {"Removing folders",Resources.ResourceStrings.Resources.strRemovingFolders},
                {"Removing shortcuts",Resources.ResourceStrings.Resources.strRemovingShortcuts},
                {"Removing system registry values",Resources.ResourceStrings.Resources.strRemovingSystemRegistry},
                {"Rolling back Windows Firewall configuration",Resources.ResourceStrings.Resources.strRollingBackWindowsFirewall},
                {"Searching for installed applications",Resources.ResourceStrings.Resources.strSearchingInstalledApplications},
                {"Searching for related applications",Resources.ResourceStrings.Resources.strSearchingRelatedApplications},
                {"Starting services",Resources.ResourceStrings.Resources.strStartingServices},
                {"Stopping services",Resources.ResourceStrings.Resources.strStoppingServices},
                {"Unpublishing Product Features",Resources.ResourceStrings.Resources.strUnpublishingProductFeatures},
                {"Updating component registration",Resources.ResourceStrings.Resources.strUpdatingComponentRegistration},
                {"Validating install",Resources.ResourceStrings.Resources.strValidatingInstall},
                {"Writing system registry values",Resources.ResourceStrings.Resources.strWritingSystemRegistryValues},
            };
        }
        /// <summary>
        /// Translates one MSI action description for display. Any key found inside the message
        /// wins, and the first match the dictionary enumeration yields is used. For example,
        /// "Copying new files" becomes strCopyingNewFiles.
        /// </summary>
        private void ConvertMsiMessages(string message)
        {
            // string.Contains is ordinal and case-sensitive here, so "copying new files" in lower
            // case would match nothing and be shown as it is.
            var filter = MsiMsgCollection.Where(msg => message.Contains(msg.Key)).Select(msg => msg.Value);
            if (filter != null && filter.Count() > 0)
            {
                PackageMessage = filter.FirstOrDefault();
            }
            else
            {
                // With no key found, the raw MSI text reaches the screen untranslated.
                PackageMessage = message; 
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The mode is recorded before the main view model is asked to plan the Install action;
        /// repair below follows the same order.
        /// </summary>
        public void StartInstallation()
        {
            InstallationMode = Enums.InstallationMode.Install;
            MainWindowViewModel.PlanAction(LaunchAction.Install);
            return;
        }

        public void StartRepairInstallation()
        {
            InstallationMode = Enums.InstallationMode.Repair;
            MainWindowViewModel.PlanAction(LaunchAction.Repair);
            return;
        }

        /// <summary>
        /// Unlike the two methods above, this only sets the mode and plans no action.
        /// </summary>
        public void StartUniInstallation()
        {
            InstallationMode = Enums.InstallationMode.Uninstall;
            return;
        }

        /// <summary>
        /// Removing the Ntp setting file from the ProgramData folder
        /// during repair or uninstall
        /// </summary>
        private void RemoveNTPSettingsFile()
        {
            // Every step is inside the try, so a failed lookup or delete is only logged and
            // ApplyComplete carries on to record the status.
            try
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, $"[CustomIXMERIA]: Removing ntpsettings.ini File");
                // A fixed relative path under the common application data folder (ProgramData on a
                // usual Windows install); a missing file is simply skipped.
                var serverSettingFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dranetia\OpsCenter\ntpsettings.ini");
                if (File.Exists(serverSettingFilePath))
                {
                    Bootstrapper.Engine.Log(LogLevel.Verbose, $"[CustomIXMERIA]: ntpsettings.ini File exists");
                    File.Delete(serverSettingFilePath);
                    Bootstrapper.Engine.Log(LogLevel.Verbose, $"[CustomIXMERIA]: ntpsettings.ini File deleted");
                }
            }
            catch (Exception e)
            {
                Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + e);
            }
        }

        /// <summary>
        /// Copying and extract the Meinberg silent installer to local TEMP folder.
        /// </summary>
        /// <returns></returns>
        private void ExtractAndReturnTheLocationToMeinbergInstaller()
        {
            // On Windows 10 and 8.1 NTPInstallerPath is set to empty and nothing is copied. An
            // empty path is also the result when the source is missing or the copy does not land.
            if (WindowsVersion.Version.GetWindowsVersion() == WindowsVersion.Enums.WindowsOsVersion.Windows10 
                || WindowsVersion.Version.GetWindowsVersion() == WindowsVersion.Enums.WindowsOsVersion.Windows81)
            {
                MainWindowViewModel.NTPInstallerPath = string.Empty;
                return;
            }
            
            // Source and destination use the same file name, with the destination in the user's
            // TEMP folder from Path.GetTempPath.
            var ntpInstallerDestinationFilePath = Path.Combine(Path.GetTempPath(), "ntp-4.2.6p5@spider-man-2-win32-setup.exe");
            Log("NTP installer destination path: " + ntpInstallerDestinationFilePath);
            // A copy already in TEMP from an earlier run is removed, so only the bundled installer is used.
            if (File.Exists(ntpInstallerDestinationFilePath))
            {
                File.Delete(ntpInstallerDestinationFilePath);
            }

            // The source is looked up next to the running assembly, in the folder the bootstrapper
            // application was loaded from.
            var ntpinstallerSourceFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ntp-4.2.6p5@spider-man-2-win32-setup.exe");
            Log("NTP installer source path: " + ntpinstallerSourceFilePath);
            if (!File.Exists(ntpinstallerSourceFilePath))
            {
                MainWindowViewModel.NTPInstallerPath = string.Empty;
                Log("Cannot find NTP installer from bundle extracted folder.");
                return;
            }

            // Overwrite is true. An exception from Delete or Copy propagates to
            // BootstrapperOnExecuteBegin, which logs it, and NTPInstallerPath then keeps whatever
            // value it had before.
            File.Copy(ntpinstallerSourceFilePath, ntpInstallerDestinationFilePath, true);
            MainWindowViewModel.NTPInstallerPath = File.Exists(ntpInstallerDestinationFilePath)
                ? ntpInstallerDestinationFilePath
                : string.Empty;
        }

        /// <summary>
        /// Hooks every engine handler this class uses and sets the initial progress message.
        /// </summary>
        private void InitializeEvents()
        {
            Log("Initializing events");
            PackageMessage = Resources.ResourceStrings.Resources.strMessageInitialize;
            Bootstrapper.PlanPackageBegin += PlanPackageBegin;
            Bootstrapper.ApplyBegin += ApplyBegin;
            Bootstrapper.ApplyComplete += ApplyComplete;
            Bootstrapper.ExecuteBegin += BootstrapperOnExecuteBegin;
            Bootstrapper.CacheAcquireProgress += OnCacheAcquireProgress;
            Bootstrapper.CacheAcquireComplete += CacheAcquireComplete;
            Bootstrapper.ExecutePackageBegin += ExecutePackageBegin;
            Bootstrapper.ExecutePackageComplete += ExecutePackageComplete;
            Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;
            Bootstrapper.ExecuteProgress += OnExecuteProgress;
            Bootstrapper.Progress += OnProgress;
            Bootstrapper.Error += ExecuteError;
            Bootstrapper.Shutdown += BootstrapperOnShutdown;
            Bootstrapper.ResolveSource += BootstrapperOnResolveSource;
            // Arms the single source retry used by BootstrapperOnResolveSource.
            _shouldRetry = true;
        }

        private void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            // Skipping legacy Ops-Center 2.x installer version, if OpsCenter 3.x is already instlled from previous installation. 
            if (e.PackageId.Equals("ModifyOldInstaller") && Model.GetInstalledOpsCenterVersion() != null
                && Model.GetInstalledOpsCenterVersion() != null && Model.GetInstalledOpsCenterVersion() >= new Version(3, 1))
            {
                // RequestState.None tells the engine to take no action on this package in the
                // current plan, while other packages keep their requested state. For example, an
                // installed 3.0 keeps the package planned, 3.1 or 3.2 drops it, and no installed
                // version (null) keeps it.
                e.State = RequestState.None;
            }
        }

        /// <summary>
        /// Resolve offline installer source.
        /// </summary>
        private void BootstrapperOnResolveSource(object sender, ResolveSourceEventArgs e)
        {
            Log("OnResolveSource error generated");

            // Retry once during error.
            if (_shouldRetry)
            {
                // WixBundleOriginalSource is the Burn built-in variable holding the path the
                // bundle was started from.
                var source = Model.Engine.StringVariables["WixBundleOriginalSource"];
                if (!File.Exists(source))
                {
                    Log("Cannot find the original installer file.");
                    // Abort stops the acquisition, and _shouldRetry stays true, so a later resolve
                    // request checks the file again.
                    e.Result = Result.Abort;
                    return;
                }

                Log("Original file path:" + source);
                // Points the engine at the original bundle file for this package or container and
                // payload. The retry flag is then cleared and Retry makes the engine try
                // acquisition again from there. After the one retry, later calls leave e.Result at
                // its default.
                Model.Engine.SetLocalSource(e.PackageOrContainerId, e.PayloadId, source);
                _shouldRetry = false;
                e.Result = Result.Retry;
            }
        }

        private void BootstrapperOnShutdown(object sender, ShutdownEventArgs e)
        {
            // A restart is requested only when ApplyComplete saw RestartInitiated or
            // RestartRequired; otherwise the default shutdown result stands.
            if (_restartRequired)
            {
                e.Result = Result.Restart;
            }
        }

        /// <summary>
        /// Only an install prepares the NTP installer path before packages execute; repair and
        /// uninstall return early. Any exception is logged and swallowed, so the execute phase
        /// proceeds either way.
        /// </summary>
        private void BootstrapperOnExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            try
            {
                if (MainWindowViewModel.InstallationMode != Enums.InstallationMode.Install)
                {
                    Log("Repair or uninstall detected. Returning.");
                    return;
                }
                else
                {
                    ExtractAndReturnTheLocationToMeinbergInstaller();
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Asks the main view model to apply the finished plan; an exception is logged and not
        /// rethrown.
        /// </summary>
        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            try
            {
                MainWindowViewModel.ApplyAction();
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
            
        }

        private void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            Log("Starting");
            try
            {
                Log("Entered LOCK");
                // All engine handlers here use lock(this), so the cancel check and the updates of
                // the shared progress fields happen one handler at a time.
                lock (this)
                {
                    if (MainWindowViewModel.Canceled)
                    {
                        Log($"Cancelled, setting result to {Result.Cancel}");
                        e.Result = Result.Cancel;
                        return;
                    }
                    else
                    {
                        // Clears the package name so no name from an earlier phase shows until
                        // ExecutePackageBegin sets the first real one.
                        PackageName = "";
                        BurnInstallationState = Enums.BurnInstallationState.Applying;
                        Log($"Not cancelled, setting BurnInstallationState to {Enums.BurnInstallationState.Applying}");
                    }
                }
                Log("ApplyBegin: Exited LOCK");
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Finishes the run. It records the restart need and the status, removes the settings file,
        /// and on a successful install clears a per-user key and logs the NTP servers. It then
        /// either shuts down for silent or upgrade runs, shows the error view for a negative
        /// status, or queues the UI switch to a success or restart view.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            Log("Starting");
            try
            {
                lock (this)
                {
                    // This is computed before the cancel check, so even a canceled run keeps the
                    // restart flag that the Shutdown handler reads.
                    _restartRequired = e.Restart == ApplyRestart.RestartInitiated || e.Restart == ApplyRestart.RestartRequired;
                    Log("Entered LOCK");
                    if (MainWindowViewModel.Canceled)
                    {
                        Log("Cancelled, setting result and returning.");
                        e.Result = Result.Cancel;
                        return;
                    }
                    else
                    {
                        // This runs on every completion that is not canceled, whatever the
                        // installation mode.
                        RemoveNTPSettingsFile();

                        Model.FinalResult = e.Status;
                        Log($"Status after RemoveNTPSettingsFile = {e.Status}");

                        if (MainWindowViewModel.SelectedInstallationMode == Enums.InstallationMode.Install 
                            && e.Status == 0)
                        {
                            try
                            {
                                // DeleteSubKey throws when the key still has subkeys of its own;
                                // that exception is caught just below and only its message is
                                // logged.
                                if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Dranetia\\OpsCenter") != null)
                                    Registry.CurrentUser.DeleteSubKey("SOFTWARE\\Dranetia\\OpsCenter");
                            }
                            catch (Exception ex)
                            {
                                Log(ex.Message);
                            }

                            if (!String.IsNullOrWhiteSpace(Model.NtpServerAddress))
                            {
                                // Each space-separated entry is cut at its first comma and joined
                                // with ", ". For example, "a,0x9 b,0x9" becomes ", a, b", and the
                                // Trim calls below turn it into "a, b" for the log.
                                var ntpServerAddress = Model.NtpServerAddress.Split(' ').Aggregate(string.Empty,
                                    (current, addressPair) => current + ", " + addressPair.Split(',')[0]);
                                var ntpServerAddressLog = string.Format(Resources.ResourceStrings.Resources.Culture,
                                    Resources.ResourceStrings.Resources.strNtpServerAddressText,
                                    ntpServerAddress.Trim(',').Trim());
                                Log(ntpServerAddressLog);
                            }
                        }

                        // In a silent, non-upgrade run no view is shown. The registry is cleared
                        // only for a planned uninstall, and the dispatcher is shut down at once.
                        if (MainWindowViewModel.SilentInstaller && !MainWindowViewModel.InstallerUpgrade)
                        {
                            Log($"MainWindowViewModel.SelectedInstallationMode-{MainWindowViewModel.SelectedInstallationMode}");
                            Log($"InstallationMode-{InstallationMode}");
                            Log($"PlannedAction-{Model.PlannedAction}");

                            if (Model.PlannedAction == LaunchAction.Uninstall)
                            {
                                DeleteRegistry();
                            }

                            // InvokeShutdown ends the dispatcher loop; the return skips the error
                            // and view logic below.
                            Model.Bootstrapper.Dispatcher.InvokeShutdown();
                            return;
                        }
                        else
                        {
                            if (e.Status != 0)
                            {
                                // Win32Exception turns the status into the system message. Format
                                // x8 prints it as eight hex digits, so a status of 1603 reads
                                // "Code: 0x00000643".
                                var exceptionMessage = new Win32Exception(e.Status).Message;
                                ErrorMessage = $"Error installing: {exceptionMessage}. Code: 0x{e.Status:x8}";
                                Log(ErrorMessage + ".");
                            }

                            // Only a negative status leads straight to the error view, and only in
                            // a non-silent install. A positive non-zero status still goes on to
                            // the view choice below.
                            if (e.Status < 0 && !MainWindowViewModel.SilentInstall)
                            {
                                Log($"Installer failed to perform due to {e.Status} error");
                                Model.ErrorHandled = true;
                                MainWindowViewModel.Canceled = true;
                                MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                                return;
                            }
                            if (!Model.Upgrade)
                            {
                                Log("Starting Dispatcher Action");
                                // BeginInvoke queues the UI work on the bootstrapper dispatcher
                                // and does not wait, so window and view changes run on the
                                // dispatcher's thread.
                                Model.Bootstrapper.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    Log("Dispatcher Action entered.");
                                    MainWindow.mainWindow.Focus();
                                    MainWindow.mainWindow.Activate();
                                    Log("MainWindow focused and activated.");

                                    // After an uninstall the restart view wins over the success
                                    // view when a restart is needed. The per-user registry key is
                                    // removed only after the view is switched.
                                    if (MainWindowViewModel.SelectedInstallationMode == Enums.InstallationMode.Uninstall)
                                    {
                                        MainWindowViewModel.uninstallCompleted = true;
                                        if (_restartRequired)
                                        {
                                            MainWindowViewModel.CurrentView = new RestartView(new RestartViewModel(MainWindowViewModel));
                                        }
                                        else
                                        {
                                            MainWindowViewModel.CurrentView = new UninstallationSuccess(MainWindowViewModel.UninstallationSuccessViewModel);
                                        }

                                        DeleteRegistry();
                                    }
                                    else if (MainWindowViewModel.SelectedInstallationMode == Enums.InstallationMode.Repair)
                                    {
                                        MainWindowViewModel.repairCompleted = true;
                                        if (_restartRequired)
                                        {
                                            MainWindowViewModel.CurrentView = new RestartView(new RestartViewModel(MainWindowViewModel));
                                        }
                                        else
                                        {
                                            MainWindowViewModel.CurrentView = new RepairSuccessView(MainWindowViewModel.RepairSuccessViewViewModel);
                                        }
                                    }
                                    else if(MainWindowViewModel.SilentInstall)
                                    {
                                        Log("Silent install. Shutting down");
                                        Model.Bootstrapper.Dispatcher.InvokeShutdown();
                                        Log("Dispatcher shut down");
                                    }
                                    else
                                    {
                                        Log("Checking errors");
                                        // The success check is skipped when ExecuteError or the
                                        // negative-status path has already set ErrorHandled or
                                        // shown the error view. If IsProductInstalled returns
                                        // false, the current view is left unchanged.
                                        if (!Model.ErrorHandled && MainWindowViewModel.CurrentView != MainWindowViewModel.ErrorView)
                                        {
                                            Log("Checking install folder for product.");
                                            var isInstalled = MainWindowViewModel.IsProductInstalled();
                                            Log($"IsProductInstalled = {isInstalled}");
                                            if (isInstalled)
                                            {
                                                Log("Setting view to install success.");
                                                if (_restartRequired)
                                                {
                                                    MainWindowViewModel.CurrentView = new RestartView(new RestartViewModel(MainWindowViewModel));
                                                }
                                                else
                                                {
                                                    MainWindowViewModel.CurrentView = new InstallationSuccess(MainWindowViewModel.InstallationSuccessViewModel);
                                                }
                                                Log("Success view set.");
                                            }
                                        }
                                    }

                                    Log("Exiting Dispatcher Action.");
                                }));
                                Log("Exited Dispatcher Action.");
                            }
                            else
                            {
                                // For an upgrade no view is shown: the per-user key is removed and
                                // the dispatcher is shut down right away.
                                Log("Deleting reg keys.");
                                DeleteRegistry();
                                Model.Bootstrapper.Dispatcher.InvokeShutdown();
                                Log("Shutting down dispatcher.");
                            }
                            Log("Exiting outer LOCK.");
                        }
                        Log("Exited outer LOCK.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Cache progress is scaled by the package count. For example, an overall 60% over 3
        /// packages gives 20, and with the execute half at 40 Progress becomes (20 + 40) / 2 = 30.
        /// </summary>
        private void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            try
            {
                Log("Entering LOCK.");
                lock (this)
                {
                    Log("Entered LOCK.");
                    // Integer division. A package count of zero throws DivideByZeroException,
                    // which the catch below logs, so Progress and e.Result keep their previous
                    // values.
                    _cacheProgress = e.OverallPercentage / Model.Bootstrapper.Engine.PackageCount;
                    Progress = (_cacheProgress + _executeProgress) / 2;
                    e.Result = MainWindowViewModel.Canceled ? Result.Cancel : Result.Ok;
                }
                Log("Exited LOCK.");
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        private void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            lock (this)
            {
                // Cache is counted as finished, so Progress is at least 50 from here. With the
                // execute half still at 0, Progress = (100 + 0) / 2 = 50. No cancel check is made
                // in this handler.
                _cacheProgress = 100;
                Progress = (_cacheProgress + _executeProgress) / 2;
            }
        }

        private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            Log("Starting with " + e.PackageId);
            Log("Entering LOCK");
            lock (this)
            {
                Log("Entered LOCK");
                // Scans every bundle package for the id. When none matches, the previous name and
                // message stay on screen.
                foreach (PackageInfo package in Model.BundleInfo.Packages)
                {
                    if (package.Id == e.PackageId)
                    {
                        Log("Found package " + package.DisplayName);
                        PackageName = package.DisplayName;
                        PackageMessage = package.DisplayName + " " + Resources.ResourceStrings.Resources.strProcessing;
                    }
                }
                // The package still starts when not canceled, since e.Result is left untouched.
                if (MainWindowViewModel.Canceled)
                {
                    e.Result = Result.Cancel;
                }
                Log("Exiting LOCK");
            }
            Log("Exited LOCK");
        }

        private void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            Log("Package = " + e.PackageId);
            Log($"Package result = {e.Restart}");
            Log("Entering LOCK");

            lock (this)
            {
                Log("Entered LOCK");
                // Only passes a pending cancel to the engine; the package outcome itself is logged
                // but not acted on.
                if (MainWindowViewModel.Canceled)
                {
                    e.Result = Result.Cancel;
                }
                Log("Exiting LOCK");
            }
            Log("Exited LOCK");
        }

        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            try
            {
                Log($"MessageType={e.MessageType}, Message={e.Message}");
                lock (this)
                {
                    var messageBox = new MessageBoxModel();
                    messageBox.MainWindowViewModel = MainWindowViewModel;
                    // Fatal exits, errors and out-of-disk-space messages each show the MSI text in
                    // a message box and mark the run canceled. Because of that, this handler and
                    // every later progress callback answer Cancel. Other message types apart from
                    // ActionStart are only logged.
                    switch (e.MessageType)
                    {
                        case InstallMessage.FatalExit:
                            messageBox.ShowCustomMessage(Resources.ResourceStrings.Resources.strPressOkToExit,
                                "OK", false, e.Message, 300, "");
                            MainWindowViewModel.Canceled = true;
                            break;
                        case InstallMessage.Error:
                            messageBox.ShowCustomMessage(Resources.ResourceStrings.Resources.strPressOkToExit, "OK", false,
                                e.Message, 300, "");
                            MainWindowViewModel.Canceled = true;
                            break;
                        case InstallMessage.OutOfDiskSpace:
                            messageBox.ShowCustomMessage(Resources.ResourceStrings.Resources.strPressOkToExit, "OK", false,
                                e.Message, 300, "");
                            MainWindowViewModel.Canceled = true;
                            break;
                        case InstallMessage.ActionStart:
                            // An ActionStart text is cut at its colons and then at periods. For
                            // example, "Action 12:34:56: InstallFiles. Copying new files" gives "
                            // InstallFiles. Copying new files" as the fourth colon piece, and
                            // "Copying new files" as the trimmed second period piece, which
                            // ConvertMsiMessages then translates.
                            var actionSplit = e.Message.Split(new[] {':'})[3]
                                .Split(new[] {'.'});
                            // An empty description after trimming leaves PackageMessage as it was.
                            if (actionSplit[1].Trim() != "")
                            {
                                ConvertMsiMessages(actionSplit[1].Trim());
                            }

                            break;
                    }

                    // This runs after any cancel set just above, so a fatal or error message
                    // already answers Cancel.
                    e.Result = MainWindowViewModel.Canceled ? Result.Cancel : Result.Ok;
                }
            }
            catch (Exception ex)
            {
                // A message with fewer colon or period pieces than expected throws
                // IndexOutOfRangeException, which is logged here; e.Result is then left at its
                // default.
                Log(ex.ToString());
            }
        }

        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            try
            {
                lock (this)
                {
                    // For example, overall 80 with the cache half at 100 gives Progress = (100 +
                    // 80) / 2 = 90. PackageProgress shows only the current package's percentage.
                    _executeProgress = e.OverallPercentage;
                    Progress = (_cacheProgress + _executeProgress) / 2;
                    PackageProgress = e.ProgressPercentage;
                    e.Result = MainWindowViewModel.Canceled ? Result.Cancel : Result.Ok;
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        private void OnProgress(object sender, ProgressEventArgs e)
        {
            try
            {
                lock (this)
                {
                    // This generic progress callback only relays the cancel state; it changes no
                    // displayed value.
                    e.Result = MainWindowViewModel.Canceled ? Result.Cancel : Result.Ok;
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        private void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            try
            {
                // e.Data is joined with commas so all extra error fields land on one log line.
                Log($"Error for package {e.PackageId}. Message {e.ErrorMessage}. ErrorCode {e.ErrorCode}." +
                    $" ErrorType {e.ErrorType}. More data: {string.Join(",", e.Data)}");
                lock (this)
                {
                    // Marking the error handled and canceled makes later callbacks answer Cancel.
                    // It also keeps ApplyComplete from replacing the error view with a success
                    // view.
                    Model.ErrorHandled = true;
                    MainWindowViewModel.Canceled = true;
                    MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }   
        }

        private void CreateRegistry(string subKey, bool writable, string name, string value)
        {
            try
            {
                // CreateSubKey opens the key under HKEY_LOCAL_MACHINE, creating it first if it is
                // absent, and a string value is written. Any failure, such as missing rights, is
                // only logged with the key, name and value.
                var key = Registry.LocalMachine.CreateSubKey(subKey, RegistryKeyPermissionCheck.Default);
                key.SetValue(name, value);
                key.Close();
            }
            catch (Exception ex)
            {
                Log($"Exception creating name={name}, value={value}, subkey={subKey}, Exception={ex}");
            }
        }

        /// <summary>
        /// Delete OpsCenter registry files
        /// </summary>
        public void DeleteRegistry()
        {
            // Removes the per-user key tree, subkeys included. If the key does not exist, the
            // exception is caught and logged, so callers in ApplyComplete continue.
            try
            {
                var software = Registry.CurrentUser.OpenSubKey(@"Software\Dranetia\OpsCenter", true);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dranetia\OpsCenter");
                software.Close();
            }
            catch (Exception ex)
            {
                Log($"Error deleting registry entry {ex}");
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name, and inside the ApplyComplete lambda
        /// that is still ApplyComplete. For example, ApplyBegin's first call logs "[CustomIXMERIA]:
        /// [ApplyBegin] Starting" at verbose level.
        /// </summary>
        private void Log(string message, [CallerMemberName]string method = "")
        {
            Bootstrapper.Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: [" + method + "] " + message);

        }
        #endregion

    }
}
