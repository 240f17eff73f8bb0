/*
 * Lets the user edit the workstation configuration: an editable ConfigurationModel is compared
 * field by field with LastSavedConfigurationModel, and both are filled from LoginManager by
 * RefreshConfigurationModel. SaveConfigurationAsync first applies any typed passwords and then
 * validates. In Standard mode it may delete the shared display device and test NTP. In shared
 * display mode it moves the chosen system to the front, logs in, and creates or updates the
 * device. Only then does it write the file, start or stop the shared display service, announce NTP
 * changes and copy the edits into LoginManager's model. SaveInProgress blocks both can-execute
 * checks while a save runs, and messenger messages and a SharedModeSystemConfig observer refresh
 * the model and its single sign-on info.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Communication.Services;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Components;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using Unity.Resolution;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    [System.Diagnostics.DebuggerDisplay("ws id : {WorkstationId}")]
    public class EditConfigurationViewModel : SeViewModelBase, IEditConfigurationViewModel
    {
        #region Fields

        private readonly ILoginManager _loginManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISerClientFactory _serClientFactory;
        private readonly IServiceClientFactory<ISharedDisplayService> _serviceClientFactory;
        /// <summary>
        /// Taken from the repository once in the constructor; monitor counts and the monitor-number
        /// checks read this same collection each time they run.
        /// </summary>
        private readonly MonitorConfigCollection _monitorConfigs;
        private readonly IMonitorConfigRepository _monitorConfigRepository;
        private readonly LoginInitializer _loginInitializer;
        private readonly ISingleSignOnService _singleSignOnService;
        /// <summary>
        /// Built once with this workstation's id; it deletes the shared display device when
        /// switching to Standard and creates or updates it in shared display mode.
        /// </summary>
        private readonly DeviceCreator _deviceCreator;
        private readonly ISecurityManager _securityManager;
        private readonly IVersionInformationProvider _versionInfoProvider;
        private readonly INtpHelper _ntpHelper;

        private bool _isInitialConfiguration;
        private bool _saveInProgress;
        /// <summary>
        /// Holds the MustLogout value reported by the last monitor configuration window and feeds
        /// this view model's own MustLogout.
        /// </summary>
        private bool MonitorConfigurationHasChanged;
        /// <summary>
        /// Holds either a fixed placeholder or an empty string, so the real hash is never put on
        /// screen.
        /// </summary>
        private string _adminPasswordObscured;
        private string _sharedModePasswordObscured;
        /// <summary>
        /// Captured once after the first refresh and never updated by later saves, unlike
        /// LastSavedConfigurationModel; MustLogout and SharedDisplayToNormalMode compare against
        /// these construction-time values.
        /// </summary>
        private readonly WorkstationModeOption OriginalWorkstationMode;
        private readonly string OriginalWorkstationName;
        private bool _isSharedDisplayUserNameFocused;
        /// <summary>
        /// Watches SharedModeSystemConfig on the edited model; the handler is removed in Cleanup.
        /// </summary>
        private readonly PropertyObserver<ConfigurationModel> _configurationModelObserver;

        #endregion Fields

        #region Properties

        public RelayCommand ConfigureMonitorCommand { get; private set; }
        public RelayCommand AddSystemCommand { get; private set; }

        public ConfigurationModel ConfigurationModel { get; }
        /// <summary>
        /// Holds the state last read from LoginManager; IsDirty and the mode and name change checks
        /// compare against it. Its contents change only in RefreshConfigurationModel, and
        /// SaveConfigurationAsync does not update it.
        /// </summary>
        public ConfigurationModel LastSavedConfigurationModel { get; private set; }

        private SingleSignOnInfoModel _singleSignOnInfo = new SingleSignOnInfoModel();

        private string _windowsNtpServer;
        public string WindowsNtpServer
        {
            get => _windowsNtpServer;
            private set => Set(ref _windowsNtpServer, value);
        }

        public ILoginManager LoginManager => _loginManager;

        public bool IsSharedDisplayUserNameFocused
        {
            get => _isSharedDisplayUserNameFocused;
            set => Set(ref _isSharedDisplayUserNameFocused, value);
        }

        public bool SaveInProgress
        {
            get => _saveInProgress;
            set => Set(ref _saveInProgress, value);
        }

        #endregion Properties

        #region Local Properties

        /// <summary>
        /// Only the workstation name is compared here, so this tells CreateOrUpdateDevice that the
        /// shared display device needs updating when that name has changed.
        /// </summary>
        private bool SharedModeDeviceValuesChanged => LastSavedConfigurationModel.WorkstationName != ConfigurationModel.WorkstationName;
        private bool WorkstationModeChanged => LastSavedConfigurationModel.WorkstationMode != ConfigurationModel.WorkstationMode;

        #endregion Local Properties

        #region Constructor

        public EditConfigurationViewModel(ILoginManager loginManager,
            IGlobalWindowManager globalWindowManager,
            ISerClientFactory serClientFactory,
            IMonitorConfigRepository repo,
            ISecurityManager securityManager,
            IServiceClientFactory<ISharedDisplayService> serviceClientFactory,
            ISchedulerFactory schedulerFactory,
            IVersionInformationProvider versionInfoProvider,
            INtpHelper ntpHelper,
            LoginInitializer loginInitializer,
            ISingleSignOnService singleSignOnService,
            PreLoginCheck preLoginCheck,
            IModalDialogService modalDialogService)
        {
            _loginManager = loginManager;
            _globalWindowManager = globalWindowManager;
            _serClientFactory = serClientFactory;
            _monitorConfigRepository = repo;
            _monitorConfigs = repo.MonitorConfigCollection;
            _serviceClientFactory = serviceClientFactory;
            _securityManager = securityManager;
            _versionInfoProvider = versionInfoProvider;
            _ntpHelper = ntpHelper;
            _loginInitializer = loginInitializer;
            _singleSignOnService = singleSignOnService;
            PreLoginCheck = preLoginCheck;
            // The workstation id is read once here, so the device creator keeps the id that was
            // current at construction.
            _deviceCreator = new DeviceCreator(_loginManager.GetWorkstationId(), globalWindowManager, securityManager, _loginInitializer, _versionInfoProvider, modalDialogService);

            ConfigureMonitorCommand = new RelayCommand(ExecuteConfigureMonitorsCommand);
            AddSystemCommand = new RelayCommand(ExecuteAddSystemCommand);

            // Both models must exist before RefreshConfigurationModel runs, because it copies into
            // them rather than replacing them.
            ConfigurationModel = new ConfigurationModel();
            LastSavedConfigurationModel = new ConfigurationModel();
            // With both flags true, the obscured passwords are set and the whole edited model is
            // filled from the loaded configuration.
            RefreshConfigurationModel(true, true);
            // Must come after the refresh, otherwise the originals would be read from the empty
            // model created just above.
            OriginalWorkstationMode = LastSavedConfigurationModel.WorkstationMode;
            OriginalWorkstationName = LastSavedConfigurationModel.WorkstationName;
            WorkstationId = _loginManager.GetWorkstationId();

            // Both messages are handled with this instance as the recipient; each handler reloads
            // or replaces the edited model's contents.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<LoadConfigurationModelMessage>(this, LoadConfigurationModelMessageReceived);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ConfigurationSavedMessage>(this, ConfigurationSavedMessageReceived);

            SetupWindowsNtpServerDisplayValue();

            _configurationModelObserver = new PropertyObserver<ConfigurationModel>(ConfigurationModel);
            // The handler fires only on later changes, so the next line calls it once to load
            // single sign-on info for the initial system.
            _configurationModelObserver.RegisterHandler(c => c.SharedModeSystemConfig, cm => OnSharedModeSystemConfigChanged());
            OnSharedModeSystemConfigChanged();
        }

        #endregion Constructor

        #region Methods

        private void ConfigurationSavedMessageReceived(ConfigurationSavedMessage obj)
        {
            // Reloads the obscured passwords and the sites but keeps the user's other edits in the
            // form, because updateEntireModel is false.
            RefreshConfigurationModel(true, false);
        }

        /// <summary>
        /// Reloads from disk through LoginManager and falls back to an empty model when none is
        /// available. The snapshot is refreshed first; then either the whole edited model or only
        /// its sites are overwritten. The pre-login check runs against the edited model, and both
        /// model properties are announced because their instances stay the same while their
        /// contents change.
        /// </summary>
        private void RefreshConfigurationModel(bool updateObscuredPassword = true, bool updateEntireModel = true)
        {
            LoginManager.LoadConfiguration();
            ConfigurationModel configurationModel = LoginManager.ConfigurationModel ?? new ConfigurationModel();
            LastSavedConfigurationModel.CopyFrom(configurationModel);
            if (updateObscuredPassword)
            {
                if (configurationModel.AdminPasswordHash.HasValue())
                {
                    // Any stored hash, whatever its length, shows as the same eight bullets; an
                    // empty or missing hash shows nothing.
                    AdminPasswordObscured = "••••••••";
                }
                else
                {
                    AdminPasswordObscured = string.Empty;
                }
                if (configurationModel.SharedModePassword.HasValue())
                {
                    SharedModePasswordObscured = "••••••••";
                }
                else
                {
                    SharedModePasswordObscured = string.Empty;
                }
            }
            if (updateEntireModel)
            {
                ConfigurationModel.CopyFrom(configurationModel);
            }
            else
            {
                // Only the site list is replaced here, so validation runs again on the edited
                // model to refresh its errors against the new sites.
                ConfigurationModel.CopySitesFrom(configurationModel);
                ConfigurationModel.ValidateObject();
            }
            PreLoginCheck.Run(ConfigurationModel);
            NotifyPropertyChanged(nameof(ConfigurationModel));
            NotifyPropertyChanged(nameof(LastSavedConfigurationModel));
        }

        private void SetupWindowsNtpServerDisplayValue()
        {
            // Read once at construction; saves that use the computer default send this cached
            // value, while TestNtpConnection asks the helper again.
            WindowsNtpServer = _ntpHelper.GetWindowsNtpServer();
        }

        public void Cancel()
        {
            // Discards all edits by reloading everything with both flags at their defaults of
            // true.
            RefreshConfigurationModel();
        }

        /// <summary>
        /// Covers only the fields listed below. Passwords and sites are not part of this check;
        /// password changes are detected in CanExecuteApplyConfigurationCommand. For example, a
        /// saved WorkstationName of null and an edited one of "" count as equal, so that field
        /// alone does not make the model dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // NOTE: <NULL> and '' are compared for equality as empty.
                //       Add a check here for each new property added
                if (CompareStringForEqualityHandleNullAsEmpty(ConfigurationModel.WorkstationName, LastSavedConfigurationModel.WorkstationName) &&
                    CompareStringForEqualityHandleNullAsEmpty(ConfigurationModel.AdminUsername, LastSavedConfigurationModel.AdminUsername) &&
                    ConfigurationModel.WorkstationMode == LastSavedConfigurationModel.WorkstationMode &&
                    ConfigurationModel.NtpUseComputerDefault == LastSavedConfigurationModel.NtpUseComputerDefault &&
                    CompareStringForEqualityHandleNullAsEmpty(ConfigurationModel.NtpServer, LastSavedConfigurationModel.NtpServer) &&
                    CompareStringForEqualityHandleNullAsEmpty(ConfigurationModel.SharedModeUsername, LastSavedConfigurationModel.SharedModeUsername) &&
                    ConfigurationModel.SharedModeShowCameraName == LastSavedConfigurationModel.SharedModeShowCameraName &&
                    ConfigurationModel.EnableGpuDecoding == LastSavedConfigurationModel.EnableGpuDecoding &&
                    ConfigurationModel.SharedModeUseSSO == LastSavedConfigurationModel.SharedModeUseSSO &&
                    ConfigurationModel.MsaNoCredentialsMode == LastSavedConfigurationModel.MsaNoCredentialsMode)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True on an empty collection, since All on no items succeeds; with monitors numbered 1
        /// and null it is false.
        /// </summary>
        public bool AllMonitorNumbersSet => _monitorConfigs.All(mon => mon.MonitorNumber != null);

        /// <summary>
        /// ValidateObject is always called and must pass; the monitor-number rule applies only in
        /// shared display mode.
        /// </summary>
        public bool IsValid => ConfigurationModel.ValidateObject() && (ConfigurationModel.WorkstationMode != WorkstationModeOption.SharedDisplayMode || AllMonitorNumbersSet);

        /// <summary>
        /// For example, with three monitors of which two have a decoder id, the format string
        /// receives 3 and 2.
        /// </summary>
        public string MonitorCurrentConfiguration => string.Format(PhoenixStrings.CurrentMonitorConfigurationText, 
            _monitorConfigs.Count, _monitorConfigs.Where(m => !string.IsNullOrEmpty(m.DecoderId)).Count());

        /// <summary>
        /// The parameter must be an object array with the admin password provider at index 0 and
        /// the shared mode provider at index 1; any other shape fails the casts.
        /// </summary>
        public bool CanExecuteApplyConfigurationCommand(object parameter)
        {
            if (SaveInProgress)
            {
                return false;
            }
            var viewModelParameter = (object[])parameter;
            IHaveMaskedText adminPasswordProvider = (IHaveMaskedText)viewModelParameter[0];
            IHaveMaskedText sharedModePasswordProvider = (IHaveMaskedText)viewModelParameter[1];

            // Apply is enabled when the admin password hash would change, or when a changed shared
            // mode password differs from the saved one in shared display mode, or when IsDirty; in
            // every case HasErrors must be false.
            return (IsAdminPasswordDirty(adminPasswordProvider) || (ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplayMode
                                                         && sharedModePasswordProvider.IsPasswordChanged
                                                         && sharedModePasswordProvider.MaskedText.IsDifferent(LastSavedConfigurationModel.SharedModePassword))
                                 || IsDirty)
                   && !HasErrors;
        }

        /// <summary>
        /// Determines if it is appropriate to attempt to save/add a device with the given parameter.
        /// If the parameter is null, we get an exception when we attempt to save a device which is
        /// normal behavior on the initial system setup.
        /// </summary>
        /// <param name="parameter">The Added/Selected SystemModel we are validating.</param>
        /// <returns>Whether we can attempt to save a device.</returns>
        public bool CanExecuteSaveConfigurationCommand(object parameter)
        {
            // This just insures the parameter is there, do not try to unpack, there are different values that can be passed into this param
            if (parameter == null)
            {
                return false;
            }

            // Ensure we are not in the middle of a conversion from one config to another.
            if (SaveInProgress)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The parameter, when given, carries the two password providers and optionally a third
        /// element that marks an initial configuration. The result is true only when validation,
        /// the mode-specific checks or the user's Save As Is choice, and the file write all
        /// succeed.
        /// </summary>
        public async Task<bool> SaveConfigurationAsync(object parameter)
        {
            bool saveSuccessful = false;
            // Set before anything else so both can-execute checks return false while this runs;
            // the finally block below clears it.
            SaveInProgress = true;
            bool isInitialConfiguration = false;

            if (parameter != null)
            {
                var viewModelParameter = (object[])parameter;
                IHaveMaskedText adminPasswordProvider = (IHaveMaskedText)viewModelParameter[0];
                IHaveMaskedText sharedModePasswordProvider = (IHaveMaskedText)viewModelParameter[1];
                // Only the length of the array is checked; its third element's value is never
                // read.
                isInitialConfiguration = viewModelParameter.Length > 2;

                // The stored hash is replaced only when the user typed a new admin password; an
                // untouched box keeps the existing hash.
                if (adminPasswordProvider.IsPasswordChanged)
                {
                    ConfigurationFileHelper.UpdateAdminPasswordHash(adminPasswordProvider.MaskedText, ConfigurationModel);
                }
                // The warning reflects the hash after any update, so it shows only when there is
                // still no admin password.
                adminPasswordProvider.UpdateIsWarningMode(ConfigurationModel.AdminPasswordHash.IsNullOrEmpty());

                // Set all IHaveMaskedText.IsWarningMode to reflect warnings for required fields.
                if (ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplayMode)
                {
                    if (sharedModePasswordProvider.IsPasswordChanged)
                    {
                        // The shared mode password is stored as typed, not run through the hash
                        // helper used for the admin password.
                        ConfigurationModel.SharedModePassword = sharedModePasswordProvider.MaskedText;
                    }
                    // With single sign-on on, no password is needed, so the warning state is left
                    // as it was.
                    if (!ConfigurationModel.SharedModeUseSSO)
                    {
                        sharedModePasswordProvider.UpdateIsWarningMode(ConfigurationModel.SharedModePassword.IsNullOrEmpty());
                    }
                }
                else
                {
                    // Outside shared display mode the shared password is not required, so its
                    // warning is cleared.
                    sharedModePasswordProvider.UpdateIsWarningMode(false);
                }
            }

            try
            {
                if (IsValid)
                {
                    // Set as soon as validation passes, before any of the later checks decide
                    // whether the save goes ahead.
                    _globalWindowManager.IsSharedDisplayMode = (ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplayMode);

                    if (ConfigurationModel.WorkstationMode == WorkstationModeOption.Standard)
                    {
                        // Compares with the last loaded mode, so switching from shared display to
                        // Standard removes the shared display device.
                        if (WorkstationModeChanged)
                        {
                            // Delete the SharedDisplay device.
                            await _deviceCreator.DeleteDevice(ConfigurationModel);
                        }

                        // The NTP test runs only when at least one monitor config is completely
                        // configured; with none, the save goes ahead untested.
                        if (!_monitorConfigs.Any(mc => mc.ConnectionOption == ConnectionOption.CompletelyConfigured)
                            || TestNtpConnection())
                        {
                            saveSuccessful = true;
                        }
                        else
                        {
                            // Save As Is returns true and lets the save continue; Go Back returns
                            // false.
                            saveSuccessful = ShowSaveAsIsDialog(PhoenixStrings.ConnectionTestFailedTitle, PhoenixStrings.ConnectionTestNtpFailedMessage);
                        }

                        // Applies only to an initial configuration with no sites; the prompt lets
                        // the user save anyway or go back.
                        if (saveSuccessful && isInitialConfiguration && ConfigurationModel.Sites.Count == 0) // No connections configured, prompt to confirm save
                        {
                            saveSuccessful = ShowSaveAsIsDialog(PhoenixStrings.IncompleteConfiguration, PhoenixStrings.IncompleteVxSystems);
                        }
                    }
                    else
                    {
                        // Make sure the SystemModel used for the SharedDisplay is at the top of the list, or SMM won't work
                        if (ConfigurationModel.SharedModeSystemConfig != ConfigurationModel.Sites[0])
                        {
                            // For example, with sites [A, B, C] and C as the shared display
                            // system, index 2 is moved to 0, giving [C, A, B].
                            var index = ConfigurationModel.Sites.IndexOf(ConfigurationModel.SharedModeSystemConfig);

                            if (index != 0)
                            {
                                ConfigurationModel.Sites.Move(index, 0);
                            }
                        }

                        // Logs in with the shared mode credentials or single sign-on against the
                        // edited model; a failure leads to the Save As Is prompt rather than
                        // ending the save.
                        saveSuccessful = await _loginInitializer.LoginAndInitializeSecurityManager(ConfigurationModel.SharedModeUsername,
                            ConfigurationModel.SharedModePassword, ConfigurationModel.SharedModeUseSSO, ConfigurationModel, true);
                        if (!saveSuccessful)
                        {
                            // Setting true and then false raises two change notifications, so the
                            // view can move focus to the user name even when the flag was already
                            // false.
                            IsSharedDisplayUserNameFocused = true;
                            IsSharedDisplayUserNameFocused = false;

                            saveSuccessful = ShowSaveAsIsDialog(PhoenixStrings.ConnectionTestFailedTitle, PhoenixStrings.SharedDisplayConnectionFailedSaveAnyway);
                        }

                        if (saveSuccessful)
                        {
                            //Create device for SharedDisplay
                            saveSuccessful = await _deviceCreator.CreateOrUpdateDevice(ConfigurationModel,
                                    SharedModeDeviceValuesChanged || WorkstationModeChanged, Dranetia.Serenity.Interfaces.DeviceType.SoftwareVmsUser);

                            if (saveSuccessful)
                            {
                                // Even when the device step succeeds, the save continues only if
                                // every monitor has a number.
                                saveSuccessful = AllMonitorNumbersSet;
                            }

                            // Set the workstation name.
                            _globalWindowManager.WorkstationName = ConfigurationModel.WorkstationName;
                        }
                    }

                    // everything is valid save the config!
                    if (saveSuccessful)
                    {
                        try
                        {
                            // Only the NtpServer strings are compared, so toggling
                            // NtpUseComputerDefault on its own does not send an NTP change.
                            var ntpServerChanged = LastSavedConfigurationModel.NtpServer != ConfigurationModel.NtpServer;
                            // If the file cannot be written, SaveCurrentConfiguration has already
                            // shown the failure dialog. Nothing further happens: the service is
                            // not started or stopped, the NTP server is not sent, and
                            // LoginManager's model is not updated. The method then returns false.
                            if (!SaveCurrentConfiguration())
                            {
                                return false;
                            }

                            //Start/Stop the shared display service.
                            try
                            {  
                                // The service is queried first, so it is started only when not
                                // running and stopped only when running.
                                if (ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplayMode)
                                {
                                    if (!_serviceClientFactory.Run(service => service.IsSharedDisplayModeRunning()))
                                    {
                                        Log.Debug("Start Shared Display Service.");
                                        _serviceClientFactory.Run(service => service.StartSharedDisplayMode());
                                    }
                                }
                                else if (ConfigurationModel.WorkstationMode == WorkstationModeOption.Standard)
                                {
                                    if (_serviceClientFactory.Run(service => service.IsSharedDisplayModeRunning()))
                                    {
                                        Log.Info("Stop Shared Display Service.");
                                        _serviceClientFactory.Run(service => service.StopSharedDisplayMode());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Log.WarnException("Failed to remove connection from store.", e);
                            }

                            if (ntpServerChanged)
                            {
                                // When the computer default is used, the Windows server cached at
                                // construction is sent instead of the typed one.
                                var ntpServer = ConfigurationModel.NtpUseComputerDefault ? WindowsNtpServer : ConfigurationModel.NtpServer;
                                UpdateNtpServer(ntpServer);
                            }
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            Log.DebugException(e);
                            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                                PhoenixStrings.SaveFailedDialogTitle,
                                PhoenixStrings.ConfigurationFileSaveFailedMessage,
                                new DialogButtonModel[]
                                {
                                    new DialogButtonCancel(PhoenixStrings.OkButton, null, null)
                                }), (System.Windows.Window)null);
                        }

                        // Updates LoginManager's model in place so later readers of it see the
                        // saved values.
                        LoginManager.ConfigurationModel.CopyFrom(ConfigurationModel);
                    }
                }
                else
                {
                    // Invalid data ends the save with false after the dialog; the finally block
                    // still clears SaveInProgress.
                    _globalWindowManager?.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                        PhoenixStrings.InvalidDataTitle,
                        PhoenixStrings.InvalidWorkstationConfigurationModel,
                        new[] {new DialogButtonModel(PhoenixStrings.OkButton)}), (System.Windows.Window)null);
                    return saveSuccessful;
                }
            }
            finally
            {
                SaveInProgress = false;
            }

            return saveSuccessful;
        }

        /// <summary>
        /// saveData becomes true only if the Save As Is command ran before ShowConfirmationDialog
        /// returned; Go Back has no command and leaves it false.
        /// </summary>
        private bool ShowSaveAsIsDialog(string dialogTitle, string dialogMessage)
        {
            bool saveData = false;

            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                dialogTitle,
                dialogMessage,
                new DialogButtonModel[]
                {
                    new DialogButtonDefault(PhoenixStrings.GoBackText, null, null),
                    new DialogButtonModel(PhoenixStrings.SaveAsIsButton, new RelayCommand(() => saveData = true))
                }),
                (System.Windows.Window)null);

            return saveData;
        }

        private void UpdateNtpServer(string ntpServer)
        {
            try
            {
                // Handlers of the NTP message run inside this try, so any exception they raise is
                // logged and does not fail the save.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new NtpChangedMessage(ntpServer));
            }
            catch (Exception)
            {
                Log.Error("An error occured while attempting to set the worksation's NTP server to " + ConfigurationModel.NtpServer);
            }
        }

        /// <summary>
        /// Returns false when LoginManager reports failure or throws UnauthorizedAccessException,
        /// and in both cases shows the save-failed dialog; other exceptions reach the caller.
        /// </summary>
        private bool SaveCurrentConfiguration()
        {
            bool success = false;
            try
            {
                success = LoginManager.SaveConfiguration(ConfigurationModel);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.DebugException(ex);
            }
            if (!success)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.SaveFailedDialogTitle,
                    PhoenixStrings.ConfigurationFileSaveFailedMessage,
                    new DialogButtonModel[]
                    {
                        new DialogButtonCancel(PhoenixStrings.OkButton, null, null)
                    }), (System.Windows.Window)null);
            }
            return success;
        }

        private void LoadConfigurationModelMessageReceived(LoadConfigurationModelMessage msg)
        {
            // Replaces the edited contents while leaving LastSavedConfigurationModel alone, so
            // IsDirty turns true wherever the two now differ.
            ConfigurationModel.CopyFrom(msg.Model);
        }

        private void ExecuteConfigureMonitorsCommand()
        {
            var monitors = _monitorConfigRepository.MonitorManager;
            var items = monitors.Monitors.ToList();
            // On failure the only button closes any open monitor configuration windows; the window
            // is not opened from here.
            if (!monitors.VerifyMonitors(items))
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.MonitorConfigValidationFailTitle,
                    PhoenixStrings.MonitorConfigValidationFailMessage,
                    new DialogButtonModel[]
                    {
                        new DialogButtonCancel(PhoenixStrings.OkButton, new RelayCommand(() =>
                            {
                                _globalWindowManager.CloseOpenedWindows<MonitorConfigurationWindow>(true);
                            }), null)
                    }), (System.Windows.Window)null);
            }
            else
            {
                MonitorConfigurationWindowViewModel vm = ViewModelLocator.LocateViewModel<MonitorConfigurationWindowViewModel>();
                // The window is told whether shared display mode is selected in the edited model,
                // which may not be saved yet.
                vm.SharedDisplay = ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplayMode;
                _globalWindowManager.ShowMonitorConfigurationWindow(vm);
                // Read after the window call returns and kept for MustLogout.
                MonitorConfigurationHasChanged = vm.MustLogout;
                NotifyPropertyChanged(nameof(AllMonitorNumbersSet));
            }

            // Raised on both paths, so the monitor summary text is recomputed after either
            // outcome.
            NotifyPropertyChanged(nameof(MonitorCurrentConfiguration));
        }

        private void ExecuteAddSystemCommand()
        {
            // Hands this edited model to the resolved view model as its configurationModel
            // constructor argument, so the window works on the same instance.
            var parameterOverride = new ParameterOverride("configurationModel", ConfigurationModel);
            ConfigureSystemConnectionWindowViewModel windowVm = ViewModelLocator.LocateViewModel<AddSystemConnectionViewModel>(
                 new ParameterOverride[] { parameterOverride });

            // Only an explicit true switches to shared display mode; false or null leaves the mode
            // unchanged.
            if (_globalWindowManager.ShowConfigureSystemConnectionWindow(windowVm, null) == true)
            {
                ConfigurationModel.WorkstationMode = WorkstationModeOption.SharedDisplayMode;
            }
        }

        public override void Cleanup()
        {
            // Removes the observer's handler before base cleanup, so later SharedModeSystemConfig
            // changes no longer start single sign-on lookups.
            _configurationModelObserver.UnregisterHandler(c => c.SharedModeSystemConfig);
            base.Cleanup();
        }

        public string WorkstationId { get; }

        /// <summary>
        /// Asks the helper for the Windows server each time, unlike the save path, which uses the
        /// cached value; any non-null time counts as a working connection.
        /// </summary>
        private bool TestNtpConnection()
        {
            string ntpServer = ConfigurationModel.NtpUseComputerDefault ?
                _ntpHelper.GetWindowsNtpServer() :
                ConfigurationModel.NtpServer;
            return _ntpHelper.GetNtpTime(ntpServer) != null;
        }

        /// <summary>
        /// Treats null as empty, so null and "" compare equal, while "A" and "a" do not.
        /// </summary>
        private bool CompareStringForEqualityHandleNullAsEmpty(string string1, string string2)
        {
            var left = string1 ?? string.Empty;
            var right = string2 ?? string.Empty;
            return left == right;
        }

        /// <summary>
        /// True when switching from shared display to Standard, or when the original name is
        /// non-null and differs from the current one; otherwise the monitor window's flag decides.
        /// For example, "WS1" renamed to "WS2" gives true, while a null original name falls through
        /// to the monitor flag.
        /// </summary>
        public bool MustLogout
        {
            get
            {
                if (!SharedDisplayToNormalMode)
                {
                    if (!(OriginalWorkstationName?.Equals(ConfigurationModel.WorkstationName) == false))
                        return MonitorConfigurationHasChanged;
                }
                return true;
            }
        }

        /// <summary>
        /// Compares against the mode from construction, so several saves in one session do not
        /// reset this.
        /// </summary>
        public bool SharedDisplayToNormalMode => OriginalWorkstationMode == WorkstationModeOption.SharedDisplayMode &&
                                                 ConfigurationModel.WorkstationMode == WorkstationModeOption.Standard;

        /// <summary>
        /// A plain flag with no change notification; SaveConfigurationAsync reads the parameter
        /// length instead of this.
        /// </summary>
        public bool IsInitialConfiguration { get => _isInitialConfiguration; set => _isInitialConfiguration = value; }

        public string AdminPasswordObscured
        {
            get => _adminPasswordObscured;
            private set => Set(ref _adminPasswordObscured, value);
        }

        public string SharedModePasswordObscured
        {
            get => _sharedModePasswordObscured;
            private set => Set(ref _sharedModePasswordObscured, value);
        }

        public PreLoginCheck PreLoginCheck { get; }

        #region SingleSignOnInfo

        public SingleSignOnInfoModel SingleSignOnInfo
        {
            get => _singleSignOnInfo;
            set => Set(ref _singleSignOnInfo, value);
        }

        private void OnSharedModeSystemConfigChanged()
        {
            // Starts the lookup without awaiting it, so the property change handler returns at
            // once.
            UpdateSharedModeSingleSignOnInfo().RunAsync();
        }

        /// <summary>
        /// Returns early without touching SingleSignOnInfo when single sign-on is unavailable or no
        /// shared mode system is chosen. ConfigureAwait(true) resumes on the captured context
        /// before the bound properties are set. A null result is replaced with an empty model, and
        /// SharedModeUseSSO is cleared when the system no longer offers single sign-on.
        /// </summary>
        private async Task UpdateSharedModeSingleSignOnInfo()
        {
            if (!PreLoginCheck.IsSSOAvailable)
            {
                return;
            }

            SystemConfigurationModel systemConfiguration = ConfigurationModel.SharedModeSystemConfig;
            if (systemConfiguration == null)
            {
                return;
            }

            SingleSignOnInfoModel info = await _singleSignOnService.GetSingleSignOnInfo(systemConfiguration).ConfigureAwait(true);
            info = info ?? new SingleSignOnInfoModel();
            SingleSignOnInfo = info;

            // Clear Shared Display SSO setting if no longer available
            if (!info.IsSSOAvailable && ConfigurationModel.SharedModeUseSSO)
            {
                ConfigurationModel.SharedModeUseSSO = false;
            }
        }

        #endregion SingleSignOnInfo

        /// <summary>
        /// Hashes the typed text with the edited model and compares the result with the saved hash;
        /// a null or unchanged provider gives false. Any exception counts as dirty, which keeps
        /// Apply enabled.
        /// </summary>
        private bool IsAdminPasswordDirty(IHaveMaskedText passwordProvider)
        {
            bool isAdminPasswordDirty = false;
            try
            {
                if (passwordProvider != null && passwordProvider.IsPasswordChanged)
                {
                    var newUserHash = ConfigurationFileHelper.GetAdminPasswordHash(passwordProvider.MaskedText, ConfigurationModel);
                    isAdminPasswordDirty = newUserHash.IsDifferent(LastSavedConfigurationModel.AdminPasswordHash);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                isAdminPasswordDirty = true;
            }
            return isAdminPasswordDirty;
        }
        #endregion Methods
    }

}
