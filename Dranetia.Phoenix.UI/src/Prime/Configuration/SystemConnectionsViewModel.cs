/*
 * Backs the system-connections configuration screen. It keeps an editable working copy of the
 * login manager's configuration model and a snapshot of the last saved state, and exposes commands
 * that add, edit, delete, import and export site entries. Local edits go through dialogs shown by
 * the global window manager, then SaveCurrentConfiguration persists through the login manager and
 * RefreshConfigurationModel reloads the result. When a shared systems list is in use, saving first
 * reloads that list from the shared path through SharedSystemsConfigurationHelper. Load failures
 * are turned into a MasterListWarningsModel whose buttons are wired to this class's commands, and
 * IsHandlingMasterListWarning shows it. IsDirty and MustLogout compare the working copy against
 * saved and original values.
 */
using GalaSoft.MvvmLight.Command;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity.Resolution;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// View model for the connections screen; property changes are raised through the base class
    /// Set and NotifyPropertyChanged helpers.
    /// </summary>
    public class SystemConnectionsViewModel : SeViewModelBase, ISystemConnectionsViewModel, INotifyPropertyChanged
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ILoginManager _loginManager;
        private readonly IUserSession _userSessionComponent;
        private readonly ISerRepository _repository;
        private bool _editCommandEnabled;
        private bool _deleteCommandEnabled;
        /// <summary>
        /// Set to true when, in single-site mode, a deleted or edited site is the one currently
        /// connected; MustLogout reads it and nothing in this class sets it back to false.
        /// </summary>
        private bool _connectedSiteHasChangedRequiringLogout;
        private ConfigurationModel _configurationModel;
        private bool _isInitialConfiguration;
        private bool _isSystemsListLoading;
        private bool _isHandlingMasterListWarning;
        /// <summary>
        /// True after a shared list has been loaded successfully but not yet saved; editing in
        /// shared mode then asks the user to save first, and a successful save clears it.
        /// </summary>
        private bool _hasTheSharedConfigFileChanged;
        private bool _showSharedSystemConfigPathWarning;
        /// <summary>
        /// UseMultipleSites as read at construction; it is readonly so MustLogout can detect a mode
        /// change over the whole life of this view model, even after saving.
        /// </summary>
        private readonly bool _useMultipleSitesOriginalValue;
        /// <summary>
        /// UseMultipleSites at the last successful save; IsDirty compares against this instead of
        /// LastSavedConfigurationModel.
        /// </summary>
        private bool _useMultipleSitesLastSavedValue;
        /// <summary>
        /// Text bound to the password box; it only ever holds a fixed mask or an empty string,
        /// never the real password.
        /// </summary>
        private string _sharedSystemsConfigPathPasswordObscured = string.Empty;
        /// <summary>
        /// Path of the last successful shared load; starts as the configured path in the
        /// constructor.
        /// </summary>
        private string _lastLoadedSharedSystemsConfigPath = string.Empty;
        private string _lastSharedSystemsConfigPathUsername = string.Empty;
        /// <summary>
        /// Single warning instance; the Enable...Warning methods clear it and refill it in place
        /// rather than replacing it.
        /// </summary>
        private MasterListWarningsModel _masterListWarningsModel = new MasterListWarningsModel();
        private readonly FileIO _fileIO = new FileIO();
        /// <summary>
        /// Puts a base warning message and the local-cache message on two lines.
        /// </summary>
        private const string EXTENDED_WARNING_MESSAGE_FORMAT = "{0}\n{1}";

        /// <summary>
        /// Only LoadConfigurationModel assigns a new instance; the other reload paths copy into the
        /// existing one, so bindings keep pointing at it.
        /// </summary>
        public ConfigurationModel ConfigurationModel
        {
            get => _configurationModel;
            private set => Set(ref _configurationModel, value);
        }
        /// <summary>
        /// A separate instance created in the constructor and refreshed with CopyFrom after saving,
        /// so IsDirty compares values, not references.
        /// </summary>
        public ConfigurationModel LastSavedConfigurationModel { get; private set; }

        public RelayCommand AddSystemCommand { get; private set; }
        public IAsyncCommand EditSystemCommand { get; private set; }
        public RelayCommand<IList> DeleteSystemCommand { get; private set; }
        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; private set; }
        public RelayCommand ExportSystemsCommand { get; private set; }
        public RelayCommand ImportSystemsCommand { get; private set; }
        public AsyncDelegateCommand<object> LoadSharedConfigurationCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> UseLocalFileCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> OverwriteWithLocalFileCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> ConfirmationButtonCommand { get; private set; }
        public AsyncDelegateCommand<ICloseable> CreateNewFileCommand { get; private set; }
        public RelayCommand BrowseCommand { get; private set; }
        public RelayCommand<IHaveMaskedText> ClearPasswordCommand { get; private set; }
        public RelayCommand ExportLocalListCommand { get; private set; }

        /// <summary>
        /// Dependencies are stored before LoadConfigurationModel runs, because that method reads
        /// LoginManager, which returns _loginManager.
        /// </summary>
        public SystemConnectionsViewModel(IGlobalWindowManager globalWindowManager, ILoginManager loginManager,
                                                IUserSession userSessionComponent, ISerRepository repository)
        {
            _globalWindowManager = globalWindowManager;
            _loginManager = loginManager;
            _userSessionComponent = userSessionComponent;
            _repository = repository;

            // Must run first: the snapshot, the Last... properties and the UseMultipleSites fields
            // below all read from ConfigurationModel.
            LoadConfigurationModel();
            LastSavedConfigurationModel = new ConfigurationModel();
            LastSavedConfigurationModel.CopyFrom(ConfigurationModel);
            LastLoadedSharedSystemsConfigPath = ConfigurationModel.SharedSystemsConfigPath;
            LastSharedSystemsConfigPathUsername = ConfigurationModel.SharedSystemsConfigPathUsername;

            AddSystemCommand = new RelayCommand(ExecuteAddSystemCommand);
            EditSystemCommand = new AsyncDelegateCommand<object[]>(ExecuteEditSystemCommand, CanExecuteEditSystemCommand);
            // Delete is enabled by the selection flags that ExecuteSelectionChangedCommand sets.
            DeleteSystemCommand = new RelayCommand<IList>(ExecuteDeleteSystemCommand, o => _deleteCommandEnabled);
            SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteSelectionChangedCommand);
            ExportSystemsCommand = new RelayCommand(ExecuteExportSystemsCommand);
            ImportSystemsCommand = new RelayCommand(ExecuteImportSystemsCommand);
            // Loading is enabled only while a shared path is entered (see
            // CanExecuteLoadSharedConfigurationCommand).
            LoadSharedConfigurationCommand = new AsyncDelegateCommand<object>(ExecuteLoadSharedConfigurationCommand, CanExecuteLoadSharedConfigurationCommand);
            UseLocalFileCommand = new AsyncDelegateCommand<ICloseable>(ExecuteUseLocalFileCommand);
            OverwriteWithLocalFileCommand = new AsyncDelegateCommand<ICloseable>(ExecuteOverwriteWithLocalFileCommand);
            ConfirmationButtonCommand = new AsyncDelegateCommand<ICloseable>(ExecuteConfirmationButtonCommand);
            CreateNewFileCommand = new AsyncDelegateCommand<ICloseable>(ExecuteCreateNewFileCommand);
            BrowseCommand = new RelayCommand(ExecuteBrowseCommand);
            ClearPasswordCommand = new RelayCommand<IHaveMaskedText>(ExecuteClearPasswordCommand);
            ExportLocalListCommand = new RelayCommand(ExecuteExportLocalListCommand);

            // Both start equal; the original value never changes, while the last-saved value is
            // updated on each successful save.
            _useMultipleSitesOriginalValue = ConfigurationModel.UseMultipleSites;
            _useMultipleSitesLastSavedValue = ConfigurationModel.UseMultipleSites;
        }

        /// <summary>
        /// Switching off the shared list while a warning is shown clears that warning. Switching
        /// multi-site access on shows an information dialog; switching it off shows nothing.
        /// </summary>
        private void ConfigurationModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("UseSharedSystemConfigList") && !ConfigurationModel.UseSharedSystemConfigList && IsHandlingMasterListWarning)
            {
                MasterListWarningsModel.Clear();
                IsHandlingMasterListWarning = false;
            }
            if (e.PropertyName.Equals("UseMultipleSites"))
            {
                if (ConfigurationModel.UseMultipleSites)
                {
                    // The null-conditional call skips the dialog when no window manager was
                    // supplied.
                    _globalWindowManager?.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                        PhoenixStrings.MultiServerAccessLoginWarningTitle,
                        PhoenixStrings.MultiServerAccessLoginWarningText,
                        new DialogButtonModel(PhoenixStrings.OkButton)));
                }
            }
        }

        /// <summary>
        /// Loads or re-loads the ConfigurationModel.
        /// The ConfigurationModel is used to determine if the system configuration will be loaded from a file or hard-coded values.
        /// </summary>
        public void LoadConfigurationModel()
        {
            // Detaches the handler from the old instance before replacing it, so the discarded
            // model no longer calls back into this view model.
            if (ConfigurationModel != null)
            {
                ConfigurationModel.PropertyChanged -= ConfigurationModel_PropertyChanged;
            }
            ConfigurationModel = new ConfigurationModel();
            // Falls back to a blank model when the login manager has none, so ConfigurationModel
            // is never null after this.
            ConfigurationModel.CopyFrom(LoginManager.ConfigurationModel ?? new ConfigurationModel());

            // Shows a fixed mask when a password is stored and an empty box otherwise; the stored
            // password itself is not put into the UI.
            SharedSystemsConfigPathPasswordObscured = ConfigurationModel.SharedSystemsConfigPathPassword.HasValue() ? "••••••••" : String.Empty;
            ConfigurationModel.PropertyChanged += ConfigurationModel_PropertyChanged;
            NotifyPropertyChanged("ConfigurationModel");
            // The warning flag is re-announced so the view re-reads it for the new model.
            NotifyPropertyChanged(nameof(ShowSharedSystemConfigPathWarning));
        }

        public ILoginManager LoginManager => _loginManager;

        /// <summary>
        /// Set as a side effect of CanExecuteEditSystemCommand, so it updates whenever edit
        /// availability is re-queried.
        /// </summary>
        public bool ShowSharedSystemConfigPathWarning
        {
            get => _showSharedSystemConfigPathWarning;
            set => Set(ref _showSharedSystemConfigPathWarning, value);
        }

        /// <summary>
        /// Nothing is deleted here; the deletion runs only from the OK button's command. The prompt
        /// uses the plural text when more than one item is selected.
        /// </summary>
        private void ExecuteDeleteSystemCommand(IList selectedItemsList)
        {
            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                PhoenixStrings.DeleteSiteTitle,
                selectedItemsList.Count > 1 ? PhoenixStrings.MultipleSiteDeletePromptMessage : PhoenixStrings.SingleSiteDeletePromptMessage,
                new DialogButtonCancel(PhoenixStrings.CancelButton),
                new DialogButtonDefault(PhoenixStrings.OkButton, new StrongActionRelayCommand(() => { DeleteSystem(selectedItemsList); }))));
        }

        /// <summary>
        /// First pass: in single-site mode, flags a required logout if any selected site is
        /// currently connected. Then every site whose ServerAddress matches a selected item is
        /// removed, so any other entry with the same address goes too. Example: deleting one site
        /// at address A from a list holding two entries with address A removes both.
        /// </summary>
        private void DeleteSystem(IList selectedItemsList)
        {
            foreach (var item in selectedItemsList)
            {
                var site = item as SystemConfigurationModel;
                if (!ConfigurationModel.UseMultipleSites && site != null && _repository.IsSystemConnected(site))
                {
                    _connectedSiteHasChangedRequiringLogout = true;
                }
            }
            // Every selected item is cast to SystemConfigurationModel here, whereas the loop above
            // tolerates other types.
            Helper.RemoveAll(ConfigurationModel.Sites, s => selectedItemsList.Cast<SystemConfigurationModel>().Any(d => s.ServerAddress.Equals(d.ServerAddress)));
            // The save is started with RunAsync and not awaited, so RefreshConfigurationModel runs
            // right after the save begins.
            SaveCurrentConfiguration(null).RunAsync();
            RefreshConfigurationModel();
        }

        /// <summary>
        /// In shared mode edit depends only on write access to the shared path, not on the
        /// selection, because it opens the whole-list editor. In local mode it needs exactly one
        /// selected item. It also updates ShowSharedSystemConfigPathWarning on every query.
        /// </summary>
        private bool CanExecuteEditSystemCommand(object[] parameters)
        {
            var shouldEnable = false;
            if (ConfigurationModel.UseSharedSystemConfigList && HaveWriteAccess())
            {
                shouldEnable = true;
            }
            else if (!ConfigurationModel.UseSharedSystemConfigList)
            {
                shouldEnable = _editCommandEnabled;
            }

            // The warning shows only in shared mode without write access, for example a read-only
            // master file.
            ShowSharedSystemConfigPathWarning = ConfigurationModel.UseSharedSystemConfigList && !HaveWriteAccess();
            return shouldEnable;
        }

        /// <summary>
        /// Expects two parameters: the selected items list and the sender; any other count returns
        /// without action. Local mode edits the first selected site in a dialog and awaits the save
        /// before refreshing. Shared mode makes sure a freshly loaded list is saved, then opens the
        /// systems list editor.
        /// </summary>
        private async Task ExecuteEditSystemCommand(object[] parameters)
        {
            // early exit if no parameters sent
            if (parameters?.Length != 2)
            {
                return;
            }
            IList selectedItemsList = parameters[0] as IList;
            object sender = parameters[1];

            if (!ConfigurationModel.UseSharedSystemConfigList)
            {
                bool isCurrentlyConnectedToSite = false;
                // Uses the first selected item; in local mode edit is enabled only for a single
                // selection.
                var systemToEdit = selectedItemsList[0] as SystemConfigurationModel;
                // Checked before the dialog opens, so the logout decision uses the connection
                // state from before the edit.
                if (!ConfigurationModel.UseMultipleSites && _repository.IsSystemConnected(systemToEdit))
                {
                    isCurrentlyConnectedToSite = true;
                }

                // Unity matches ParameterOverride by constructor parameter name, so these strings
                // must match the parameter names of the resolved view model.
                var systemConfigurationModelToEditParameter = new ParameterOverride("systemConfigurationModelToEdit", systemToEdit);
                var configurationModelParameter = new ParameterOverride("configurationModel", ConfigurationModel);
                var viewModel = ViewModelLocator.LocateViewModel<EditSystemConnectionViewModel>(systemConfigurationModelToEditParameter, configurationModelParameter);
                var result = _globalWindowManager.ShowConfigureSystemConnectionWindow(viewModel);
                // Only an explicit true result saves; any other result discards nothing and saves
                // nothing.
                if (result == true)
                {
                    if (isCurrentlyConnectedToSite && viewModel.HasChangedRequiringLogout)
                    {
                        _connectedSiteHasChangedRequiringLogout = true;
                    }
                    await SaveCurrentConfiguration(null);
                    RefreshConfigurationModel();
                }
            }
            else
            {
                // A shared list loaded but not yet saved must be saved before editing, because the
                // editor works from the saved configuration. Declining or a failed save stops the
                // edit.
                if (_hasTheSharedConfigFileChanged)
                {
                    if (!ShouldWeSaveAndProceedWithEdit())
                    {
                        return;
                    }
                    else if (!await SaveCurrentConfiguration(null))
                    {
                        return;
                    }                    
                }

                var viewModel = ViewModelLocator.LocateViewModel<SystemsListViewModel>();
                viewModel.IsInEditMode = true;
                // The editor reports whether anything changed; without changes nothing is
                // reloaded.
                bool changesMade = _globalWindowManager.ShowEnhancedSystemsListEditWindow(viewModel);                
                if(changesMade)
                {
                    // Replaces only the Sites; the other settings on this screen keep their
                    // current values.
                    RefreshSystemsList();
                }
            }
        }

        /// <summary>
        /// Returns true only when the save-and-proceed button yields a true dialog result; the
        /// cancel button is created without a label.
        /// </summary>
        private bool ShouldWeSaveAndProceedWithEdit()
        {
            var saveBeforeEdit = new ConfirmationDialogViewModel(
                 PhoenixStrings.SaveSystemsListBeforeEditTitle,
                 PhoenixStrings.SaveSystemsListBeforeEditMessage,
                 new DialogButtonCancel(null),
                 new DialogButtonModel(PhoenixStrings.SaveListAndProceedToEditLabel));

            return _globalWindowManager.ShowConfirmationDialog(saveBeforeEdit) == true;
        }

        /// <summary>
        /// Opens the add dialog on the working model; on a true result the save is started without
        /// awaiting and the model is refreshed.
        /// </summary>
        private void ExecuteAddSystemCommand()
        {
            var configurationModelParameter = new ParameterOverride("configurationModel", ConfigurationModel);
            var viewModel = ViewModelLocator.LocateViewModel<AddSystemConnectionViewModel>(configurationModelParameter);
            var result = _globalWindowManager.ShowConfigureSystemConnectionWindow(viewModel);
            if (result == true)
            {
                SaveCurrentConfiguration(null).RunAsync();
                RefreshConfigurationModel();
            }
        }

        /// <summary>
        /// Exports the login manager's model rather than this screen's working copy;
        /// ExecuteExportLocalListCommand exports the working copy instead.
        /// </summary>
        private void ExecuteExportSystemsCommand()
        {
            var modelToExport = _loginManager.ConfigurationModel;
            var modelToExportParameter = new ParameterOverride("modelToExport", modelToExport);
            var isInEditModeParameter = new ParameterOverride("isInEditMode", false);
            var viewModel = ViewModelLocator.LocateViewModel<ExportSystemListWindowViewModel>(modelToExportParameter, isInEditModeParameter);
            _globalWindowManager.ShowExportSiteListWindow(viewModel);
        }

        /// <summary>
        /// Imports into the login manager's model; on success the working copy is reloaded from it
        /// with RefreshConfigurationModel.
        /// </summary>
        private void ExecuteImportSystemsCommand()
        {
            var modelToImportInto = _loginManager.ConfigurationModel;
            var modelToImportIntoParameter = new ParameterOverride("modelToImportInto", modelToImportInto);
            var viewModel = ViewModelLocator.LocateViewModel<ImportSystemListWindowViewModel>(modelToImportIntoParameter);
            if (_globalWindowManager.ShowImportSiteListWindow(viewModel))
            {
                RefreshConfigurationModel();
            }
        }

        #region Shared System Configuration.

        /// <summary>
        /// obj may be an IHaveMaskedText carrying a newly typed password. In shared mode, when
        /// IsDirty or the password changed, the shared list is reloaded first, and a failed load
        /// returns false without saving or showing the save-error dialog, because the load shows
        /// its own warning. Example: user edits only the shared path with shared mode on; IsDirty
        /// is true, the list is read from the new path, then everything is saved.
        /// </summary>
        public async Task<bool> SaveCurrentConfiguration(object obj)
        {
            var passwordToSave = obj as IHaveMaskedText;

            if (ConfigurationModel.UseSharedSystemConfigList && (IsDirty || passwordToSave?.IsPasswordChanged == true) &&
                await ExecuteLoadSharedConfigurationCommand(passwordToSave) == false)
            {
                return false;
            }

            var success = false;
            try
            {
                // An UnauthorizedAccessException is logged and treated as a failed save; other
                // exceptions are not caught here.
                success = _loginManager.SaveConfiguration(ConfigurationModel);
                // The snapshot is refreshed only when SaveConfiguration returns without throwing.
                LastSavedConfigurationModel.CopyFrom(ConfigurationModel);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.DebugException(e);
            }

            if (success)
            {
                // Only a successful save moves the multi-site baseline and marks the loaded shared
                // list as saved.
                _useMultipleSitesLastSavedValue = ConfigurationModel.UseMultipleSites;
                _hasTheSharedConfigFileChanged = false;
            }
            else
            {
                // Show error dialog.
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                                                            PhoenixStrings.SaveFailedDialogTitle,
                                                            PhoenixStrings.ConfigurationFileSaveFailedMessage,
                                                            new DialogButtonCancel(PhoenixStrings.OkButton)));
            }

            return success;
        }

        /// <summary>
        /// A logout is needed when, in single-site mode, a connected site was changed or deleted,
        /// or when multi-site mode differs from its value at construction. In shared display mode
        /// it is never required. Example: opened with UseMultipleSites false, toggled on and back
        /// off; original and current match, so that toggle alone needs no logout.
        /// </summary>
        public bool MustLogout
        {
            get
            {
                if ((!ConfigurationModel.UseMultipleSites && _connectedSiteHasChangedRequiringLogout) || _useMultipleSitesOriginalValue != ConfigurationModel.UseMultipleSites)
                {
                    return !_globalWindowManager.IsSharedDisplayMode;
                }

                return false;
            }
        }

        /// <summary>
        /// Compares only the mode flags and the shared-path settings, not the Sites list.
        /// Multi-site mode is compared with its own last-saved field. Example: changing only the
        /// shared username makes this true until the next successful save.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return (_useMultipleSitesLastSavedValue != ConfigurationModel.UseMultipleSites) ||
                       (LastSavedConfigurationModel.UseSharedSystemConfigList != ConfigurationModel.UseSharedSystemConfigList) ||
                       (LastSavedConfigurationModel.UseSingleSharedConfigFile != ConfigurationModel.UseSingleSharedConfigFile) ||
                       (!string.Equals(LastSavedConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.SharedSystemsConfigPath)) ||
                       (!string.Equals(LastSavedConfigurationModel.SharedSystemsConfigPathUsername, ConfigurationModel.SharedSystemsConfigPathUsername)) ||
                       (!string.Equals(LastSavedConfigurationModel.SharedSystemsConfigPathPassword, ConfigurationModel.SharedSystemsConfigPathPassword));
            }
        }

        /// <summary>
        /// Plain flag without change notification.
        /// </summary>
        public bool IsInitialConfiguration
        {
            get => _isInitialConfiguration;
            set { _isInitialConfiguration = value; }
        }

        public string LastLoadedSharedSystemsConfigPath
        {
            get => _lastLoadedSharedSystemsConfigPath;
            set => Set(ref _lastLoadedSharedSystemsConfigPath, value);
        }

        public string LastSharedSystemsConfigPathUsername
        {
            get => _lastSharedSystemsConfigPathUsername;
            set => Set(ref _lastSharedSystemsConfigPathUsername, value);
        }

        /// <summary>
        /// Holds only placeholder text; the stored password lives in
        /// ConfigurationModel.SharedSystemsConfigPathPassword.
        /// </summary>
        public string SharedSystemsConfigPathPasswordObscured
        {
            get => _sharedSystemsConfigPathPasswordObscured;
            private set
            {
                // the UI requires some value entry in the password box. Value will not be what is stored / typed in.
                if (string.Equals(_sharedSystemsConfigPathPasswordObscured, value) == false)
                {
                    // Compared with the stored value before trimming; the trimmed value is stored
                    // and announced.
                    value = value.Trim();
                    _sharedSystemsConfigPathPasswordObscured = value;
                    NotifyPropertyChanged(nameof(SharedSystemsConfigPathPasswordObscured));
                }
            }
        }

        /// <summary>
        /// True while a shared or cached list is being loaded; the load and overwrite paths set it
        /// around their await calls.
        /// </summary>
        public bool IsSystemsListLoading
        {
            get => _isSystemsListLoading;
            set => Set(ref _isSystemsListLoading, value);
        }

        /// <summary>
        /// Drives display of MasterListWarningsModel; each Enable...Warning method sets it, and the
        /// warning buttons and loads clear it.
        /// </summary>
        public bool IsHandlingMasterListWarning
        {
            get => _isHandlingMasterListWarning;
            set => Set(ref _isHandlingMasterListWarning, value);
        }

        public MasterListWarningsModel MasterListWarningsModel
        {
            get => _masterListWarningsModel;
            set => Set(ref _masterListWarningsModel, value);
        }

        /// <summary>
        /// Reloads the login manager's configuration and copies it into the existing instance, so
        /// bindings that hold ConfigurationModel stay valid.
        /// </summary>
        private void RefreshConfigurationModel()
        {
            LoginManager.LoadConfiguration();
            ConfigurationModel.CopyFrom(LoginManager.ConfigurationModel ?? new ConfigurationModel());
            NotifyPropertyChanged("ConfigurationModel");
            // Removing before adding keeps exactly one handler attached, even though the instance
            // did not change.
            ConfigurationModel.PropertyChanged -= ConfigurationModel_PropertyChanged;
            ConfigurationModel.PropertyChanged += ConfigurationModel_PropertyChanged;
        }

        /// <summary>
        /// Reloads from storage and replaces only the Sites collection. Unlike
        /// RefreshConfigurationModel there is no blank-model fallback, so the login manager's model
        /// must be non-null after loading.
        /// </summary>
        private void RefreshSystemsList()
        {
            LoginManager.LoadConfiguration();

            ConfigurationModel.Sites.Clear();
            ConfigurationModel.Sites.AddRange(LoginManager.ConfigurationModel.Sites);
        }

        /// <summary>
        /// Events from anything other than a ListView are ignored. One item enables edit and
        /// delete; several enable only delete; none disables both.
        /// </summary>
        private void ExecuteSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            var view = e.Source as ListView;
            if (view == null)
            {
                return;
            }

            // If multiple items are selected only enable delete (edit should only be enabled if one item is selected)
            if (view.SelectedItems.Count > 1)
            {
                _editCommandEnabled = false;
                _deleteCommandEnabled = true;
            }
                // If one item enable both edit and delete
            else if (view.SelectedItems.Count == 1)
            {
                _editCommandEnabled = true;
                _deleteCommandEnabled = true;
            }
                // If no items are selected disable both edit and delete
            else if (view.SelectedItems.Count == 0)
            {
                _editCommandEnabled = false;
                _deleteCommandEnabled = false;
            }

            // Asks WPF's CommandManager to re-query CanExecute, so buttons bound to these commands
            // refresh after the flags change.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Only an exactly empty path disables loading.
        /// </summary>
        private bool CanExecuteLoadSharedConfigurationCommand(object param)
        {
            return !String.Equals(ConfigurationModel.SharedSystemsConfigPath, String.Empty);
        }

        /// <summary>
        /// Loads the shared list with the entered credentials. On success it replaces Sites,
        /// records path and username, marks the list as loaded but unsaved, and writes the password
        /// into the model. On failure it fills the warning model. Returns the outcome for
        /// SaveCurrentConfiguration.
        /// </summary>
        private async Task<bool> ExecuteLoadSharedConfigurationCommand(object param)
        {
            var passwordModel = param as IHaveMaskedText;
            // Use the model value to save the configuration in the case the password model passed is a PersonalizationPasswordResultModel.
            var password = (passwordModel?.IsPasswordChanged == true ? passwordModel.MaskedText : ConfigurationModel.SharedSystemsConfigPathPassword) ?? String.Empty;
            var success = false;

            IsSystemsListLoading = true;
            // Any earlier warning is hidden before trying, so only this attempt's result is shown.
            IsHandlingMasterListWarning = false;
            var result = await SharedSystemsConfigurationHelper.LoadSharedSystemsListAsync(ConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.SharedSystemsConfigPathUsername, password, ConfigurationModel.UseSingleSharedConfigFile);
            if (result.Result == GET_FILES_RESULT.SUCCESS)
            {
                ConfigurationModel.Sites.Clear();
                ConfigurationModel.Sites.AddRange(result.Sites);
                LastLoadedSharedSystemsConfigPath = ConfigurationModel.SharedSystemsConfigPath;
                LastSharedSystemsConfigPathUsername = ConfigurationModel.SharedSystemsConfigPathUsername;
                _hasTheSharedConfigFileChanged = true;

                /*
                 * NOTE: When we get new shared files we do not load in the ObscuredPassword (password entered in the UI). 
                 * When we get here we need to load the password entered in the UI to the model since ObscuredPassword 
                 * and SharedSystemsConfigPathPassword are not the same.
                 */
                ConfigurationModel.SharedSystemsConfigPathPassword = password;
                success = true;
            }
            else
            {
                HandleLoadingSharedFilesError(result);
            }

            IsSystemsListLoading = false;
            return success;
        }

        /// <summary>
        /// Turns a failed result into the matching warning. It returns true for authentication,
        /// connection and file-not-found errors, and false for deserialization errors, success and
        /// any other value.
        /// </summary>
        private bool HandleLoadingSharedFilesError(LoadSharedConfigResult loadingResult)
        {
            switch (loadingResult.Result)
            {
                case GET_FILES_RESULT.AUTHENTICATION_ERROR:
                    EnableSharedConfigUnauthorizedWarning();
                    return true;
                case GET_FILES_RESULT.CONNECTION_ERROR:
                    EnableSharedConfigInvalidPathWarning();
                    return true;
                case GET_FILES_RESULT.FILE_NOT_FOUND:
                    EnableSharedConfigFileNotFoundWarning();
                    return true;
                case GET_FILES_RESULT.DESERIALIZE_ERROR:
                    EnableSharedConfigDeserializationWarning(loadingResult.CorruptFiles);
                    return false;
                case GET_FILES_RESULT.SUCCESS:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only acts in single-file mode: it loads the cached copy of the shared file, and on
        /// success replaces Sites and hides the warning. On failure it logs, leaves Sites and the
        /// warning as they are. In folder mode only the loading flag is toggled.
        /// </summary>
        private async Task ExecuteUseLocalFileCommand(ICloseable window)
        {
            IsSystemsListLoading = true;
            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                var result = await SharedSystemsConfigurationHelper.LoadCachedSystemsListAsync(ConfigurationModel.SharedSystemsConfigPath, true);
                if (result.Result == GET_FILES_RESULT.SUCCESS)
                {
                    IsHandlingMasterListWarning = false;
                    ConfigurationModel.Sites.Clear();
                    ConfigurationModel.Sites.AddRange(result.Sites);
                }
                else
                {
                    Log.Debug($"Failed to load cached files due to {result.Result}. Falling back to values stored in Configration.xml");
                }
            }
            IsSystemsListLoading = false;
        }

        /// <summary>
        /// Copies the local cache file over the master file, then loads the sites from the cache.
        /// Any exception is logged, and the loading flag and warning are cleared in every case, so
        /// the warning closes even if the copy failed.
        /// </summary>
        private async Task ExecuteOverwriteWithLocalFileCommand(ICloseable window)
        {
            IsSystemsListLoading = true;
            try
            {
                if (ConfigurationModel.UseSingleSharedConfigFile)
                {
                    var cacheFile = SharedSystemsConfigurationHelper.GetCacheFileName(ConfigurationModel.SharedSystemsConfigPath);
                    await _fileIO.CopyFileAsync(cacheFile, ConfigurationModel.SharedSystemsConfigPath);
                    // Reuses the cache-loading path; it also resets IsSystemsListLoading before
                    // this method does.
                    await ExecuteUseLocalFileCommand(null);
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            IsSystemsListLoading = false;
            IsHandlingMasterListWarning = false;
        }

        /// <summary>
        /// Dismisses the warning; used as the OK action on the multi-file corrupt-files warning.
        /// </summary>
        private Task ExecuteConfirmationButtonCommand(ICloseable window)
        {
            IsHandlingMasterListWarning = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only dismisses the warning.
        /// </summary>
        private Task ExecuteCreateNewFileCommand(ICloseable window)
        {
            IsHandlingMasterListWarning = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the masked input when one is given and blanks the placeholder; the password
        /// stored in ConfigurationModel is not changed here.
        /// </summary>
        private void ExecuteClearPasswordCommand(IHaveMaskedText password)
        {
            if (password != null)
            {
                password.Clear();
            }
            SharedSystemsConfigPathPasswordObscured = String.Empty;
        }

        /// <summary>
        /// Picks the dialog's starting folder from the current path: the path itself if it is a
        /// folder, the containing folder's name if it is an existing file, otherwise none.
        /// Single-file mode shows an XML file picker, folder mode a folder picker.
        /// </summary>
        private void ExecuteBrowseCommand()
        {
            string directory = null;
            if (Directory.Exists(ConfigurationModel.SharedSystemsConfigPath))
            {
                directory = ConfigurationModel.SharedSystemsConfigPath;
            }
            else if (_fileIO.Exists(ConfigurationModel.SharedSystemsConfigPath))
            {
                var fileInfo = new FileInfo(ConfigurationModel.SharedSystemsConfigPath);
                directory = fileInfo.Directory?.Name;
            }

            var sharedPath = ConfigurationModel.UseSingleSharedConfigFile ?
                _globalWindowManager.ShowOpenFileDialog(PhoenixStrings.LoadConfigOpenFileDialogTitle, ".xml", "XML Files (*.xml)|*.xml", directory) :
                _globalWindowManager.ShowSelectFolderDialog(directory);

            // A cancelled dialog returns no value and leaves the configured path unchanged.
            if (sharedPath.HasValue())
            {
                ConfigurationModel.SharedSystemsConfigPath = sharedPath;
            }
        }

        /// <summary>
        /// Exports the working copy; when the dialog returns true with a file name, that file
        /// becomes the shared configuration path.
        /// </summary>
        private void ExecuteExportLocalListCommand()
        {
            var modelToExportParameter = new ParameterOverride("modelToExport", ConfigurationModel);
            var isInEditModeParameter = new ParameterOverride("isInEditMode", false);
            var viewModel = ViewModelLocator.LocateViewModel<ExportSystemListWindowViewModel>(modelToExportParameter, isInEditModeParameter);
            var result = _globalWindowManager.ShowExportSiteListWindow(viewModel);
            if (result == true && !string.IsNullOrEmpty(viewModel.FileWithPath))
            {
                ConfigurationModel.SharedSystemsConfigPath = viewModel.FileWithPath;
            }
        }

        /// <summary>
        /// In shared display mode it shows a dialog whose OK button shuts the application down and
        /// returns true; otherwise it returns false and shows nothing.
        /// </summary>
        private bool ShutdownApplicationIfSharedDisplayMode()
        {
            if (_globalWindowManager.IsSharedDisplayMode)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                                                            PhoenixStrings.ExitRequiredTitle,
                                                            PhoenixStrings.ExitRequiredText,
                                                            new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() => _globalWindowManager.ShutdownApplication()))));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on the thread pool. When a username is configured it first opens a network
        /// connection to the path with those credentials, and a failed connection throws through
        /// ThrowIfFailed. It then checks for a file or a folder depending on the mode.
        /// </summary>
        private async Task<bool> DoesSharedConfigurationExist(string password = null)
        {
            return await Task.Run(() =>
            {
                if (!string.IsNullOrEmpty(ConfigurationModel.SharedSystemsConfigPathUsername))
                {
                    Win32.AddNetworkConnection(ConfigurationModel.SharedSystemsConfigPath,
                        ConfigurationModel.SharedSystemsConfigPathUsername, password).ThrowIfFailed();
                }

                if (ConfigurationModel.UseSingleSharedConfigFile)
                {
                    return File.Exists(ConfigurationModel.SharedSystemsConfigPath);
                }
                else
                {
                    return Directory.Exists(ConfigurationModel.SharedSystemsConfigPath);
                }
            });
        }

        /// <summary>
        /// Single-file mode yields a one-item list holding the configured path. Folder mode lists
        /// the top-level files matching the XML pattern, enumerated on the thread pool.
        /// </summary>
        private async Task<List<string>> GetSystemsFiles()
        {
            var files = new List<string>();
            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                files.Add(ConfigurationModel.SharedSystemsConfigPath);
            }
            else
            {
                files = await Task.Run(() => Directory.GetFiles(ConfigurationModel.SharedSystemsConfigPath, SHARED_CONFIG_FILES_SEARCH_PATTERN).ToList());
            }
            return files;
        }

        /// <summary>
        /// Single-file mode starts with the plain file-missing texts. If a cached copy exists, it
        /// switches to the no-list label, appends the cache's creation date and time, and offers
        /// Use local file, plus Overwrite when the master's folder is writable. Folder mode shows a
        /// generic no-valid-files message with no buttons.
        /// </summary>
        private void EnableSharedConfigFileNotFoundWarning()
        {
            var customPathExists = SharedSystemsConfigurationHelper.HaveCachedSystemFiles(ConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.UseSingleSharedConfigFile);
            MasterListWarningsModel.Clear();
            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                MasterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListNoFileWarningLabel;
                MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileDoesNotExistMessage;

                if (customPathExists)
                {
                    // The master file is missing, so write access is checked on its containing
                    // folder.
                    var masterListFolder = new FileInfo(ConfigurationModel.SharedSystemsConfigPath).DirectoryName;
                    var canWriteToMasterLocation = _fileIO.IsFolderWriteable(masterListFolder);

                    MasterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListNoListWarningLabel;
                    var creationTime = _fileIO.GetCreationTime(SharedSystemsConfigurationHelper.GetCacheFileName(ConfigurationModel.SharedSystemsConfigPath));
                    // The cache file's creation date and time are passed as the first and second
                    // format arguments.
                    var localFileFoundMessage = string.Format(canWriteToMasterLocation ? PhoenixStrings.SharedMasterSystemsListUseLocalOrOverwriteFileMessage : PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());
                    MasterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterSystemsListDoesNotExistMessage, localFileFoundMessage);
                    MasterListWarningsModel.Button1Label = PhoenixStrings.UseLocalFileButtonLabel;
                    MasterListWarningsModel.Button1Action = UseLocalFileCommand;
                    if (canWriteToMasterLocation)
                    {
                        MasterListWarningsModel.Button2Label = PhoenixStrings.OverwriteMasterWithLocalFileButtonLabel;
                        MasterListWarningsModel.Button2Action = OverwriteWithLocalFileCommand;
                    }
                }
            }
            else
            {
                MasterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListNoFilesWarningLabel;
                MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListNoValidFilesMessage;
            }
            IsHandlingMasterListWarning = true;
        }

        /// <summary>
        /// In single-file mode with a cached copy, only Use local file is offered, with no
        /// overwrite option. Without a cache, or in folder mode, the unreachable-location message
        /// appears with no buttons.
        /// </summary>
        private void EnableSharedConfigInvalidPathWarning()
        {
            var customPathExists = SharedSystemsConfigurationHelper.HaveCachedSystemFiles(ConfigurationModel.SharedSystemsConfigPath, ConfigurationModel.UseSingleSharedConfigFile);
            var directoryExists = Directory.Exists(ConfigurationModel.SharedSystemsConfigPath);
            var canWriteToMasterLocation = _fileIO.IsFolderWriteable(ConfigurationModel.SharedSystemsConfigPath);

            MasterListWarningsModel.Clear();
            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                MasterListWarningsModel.WarningLabel = PhoenixStrings.ConnectionErrorWarningLabel;
                if (customPathExists)
                {
                    var creationTime = _fileIO.GetCreationTime(SharedSystemsConfigurationHelper.GetCacheFileName(ConfigurationModel.SharedSystemsConfigPath));
                    var localFileFoundMessage = string.Format( PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());
                    MasterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterSystemsListFileLocationUnreachableMessage, localFileFoundMessage);
                    MasterListWarningsModel.Button1Label = PhoenixStrings.UseLocalFileButtonLabel;
                    MasterListWarningsModel.Button1Action = UseLocalFileCommand;
                }
                else
                {
                    MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileLocationUnreachableMessage;
                }
            }
            else
            {
                MasterListWarningsModel.WarningLabel = PhoenixStrings.ConnectionErrorWarningLabel;
                MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileLocationUnreachableMessage;
            }
            IsHandlingMasterListWarning = true;
        }

        /// <summary>
        /// Write access is checked on the master file itself, since it exists but failed to parse.
        /// The cached copy is looked up from the first failed file. Single-file mode offers Use
        /// local file, and Overwrite only if the master is writable. Folder mode lists the corrupt
        /// files with an OK button that only dismisses the warning.
        /// </summary>
        private void EnableSharedConfigDeserializationWarning(IList<string> filesThatFailedToLoad)
        {
            var canWriteToMasterLocation = _fileIO.IsFileWriteable(ConfigurationModel.SharedSystemsConfigPath);
            // The count check guards the index; with no failed files reported, no cached copy is
            // assumed.
            var localFilesExist = filesThatFailedToLoad.Count != 0 && SharedSystemsConfigurationHelper.HaveCachedSystemFiles(filesThatFailedToLoad[0], true);
            MasterListWarningsModel.Clear();

            MasterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListFileErrorWarningLabel;

            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileCorruptFileMessage;

                if (localFilesExist)
                {
                    var creationTime = _fileIO.GetCreationTime(SharedSystemsConfigurationHelper.GetCacheFileName(ConfigurationModel.SharedSystemsConfigPath));
                    var localFileFoundMessage = string.Format(canWriteToMasterLocation ? PhoenixStrings.SharedMasterSystemsListUseLocalOrOverwriteFileMessage : PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());
                    MasterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterSystemsListCorruptMessage, localFileFoundMessage);
                    MasterListWarningsModel.Button1Label = PhoenixStrings.UseLocalFileButtonLabel;
                    MasterListWarningsModel.Button1Action = UseLocalFileCommand;
                    if (canWriteToMasterLocation)
                    {
                        MasterListWarningsModel.Button2Label = PhoenixStrings.OverwriteMasterWithLocalFileButtonLabel;
                        MasterListWarningsModel.Button2Action = OverwriteWithLocalFileCommand;
                    }
                }
            }
            else
            {
                if (filesThatFailedToLoad.Count != 0)
                {
                    MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListMultipleFilesCorruptFileMessage;
                    MasterListWarningsModel.Button1Label = PhoenixStrings.OkButton;
                    MasterListWarningsModel.Button1Action = ConfirmationButtonCommand;
                    MasterListWarningsModel.MissingOrCorruptFiles = filesThatFailedToLoad;
                }
                else
                {
                    MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileCorruptFileMessage;
                }
            }

            IsHandlingMasterListWarning = true;
        }

        /// <summary>
        /// Only a label and message are set, with no buttons; the warning stays until a later load
        /// or the shared-list toggle clears it.
        /// </summary>
        private void EnableSharedConfigUnauthorizedWarning()
        {
            MasterListWarningsModel.Clear();

            MasterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterListAuthorizedWarningLabel;
            MasterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterListAuthorizedWarningMessage;

            IsHandlingMasterListWarning = true;
        }
        #endregion Shared System Configuration

        /// <summary>
        /// Checks the file in single-file mode and the folder otherwise, with a new FileIO each
        /// call. CanExecuteEditSystemCommand may call this twice per query, and each call touches
        /// the file system.
        /// </summary>
        private bool HaveWriteAccess()
        {
            if (ConfigurationModel.UseSingleSharedConfigFile)
            {
                return new FileIO().IsFileWriteable(ConfigurationModel.SharedSystemsConfigPath);
            }
            return new FileIO().IsFolderWriteable(ConfigurationModel.SharedSystemsConfigPath);
        }

        /// <summary>
        /// Used by GetSystemsFiles for a top-level search of the shared folder.
        /// </summary>
        private static readonly string SHARED_CONFIG_FILES_SEARCH_PATTERN = "*.xml";
    }
}
