/*
 * Backs the workstation configuration window, coordinating an edit view model for workstation
 * settings and a view model for system connections. It copies WorkstationMode from the edit model
 * to the connections model when it changes. It also keeps two flags: whether the last saved
 * settings validate, and whether they hold no sites. These are recomputed at construction, when
 * the edit model reports LastSavedConfigurationModel, and when a ConfigurationSavedMessage
 * arrives. The save and done commands save through a child view model; on success they close the
 * window and then show at most one follow-up dialog: an initial setup notice, an application exit
 * in shared display mode, or a log off. Cleanup detaches the two model handlers added in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Unity;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public class ConfigureWorkstationWindowViewModel : SeViewModelBase
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IUserSession _userSessionComponent;
        private readonly IWorkspaceManager _workspaceManager;


        private bool _isInitialConfiguration; // var instead of prop to fix array index out of bounds issue in se
        /// <summary>
        /// Whether LastSavedConfigurationModel passes ValidateObject; refreshed in three places
        /// with the same expression.
        /// </summary>
        private bool _savedWorkstationSettingsValid;
        /// <summary>
        /// True when the last saved model has zero sites.
        /// </summary>
        private bool _noSystemConnections;
        private int _selectedTabIndex;

        public IEditConfigurationViewModel EditConfigurationViewModel { get; private set; }
        public ISystemConnectionsViewModel SystemConnectionsViewModel { get; private set; }
        
        public RelayCommand<ICloseable> CancelCommand { get; private set; }
        public RelayCommand<ICloseable> CancelAndExitCommand { get; private set; }
        public RelayCommand<object> SaveConfigurationCommand { get; private set; }
        public RelayCommand<object> SaveAndCloseConfigurationCommand { get; private set; }
        public IAsyncCommand DoneCommand { get; private set; }
        public RelayCommand WindowClosingCommand { get; private set; }
        public ConfigureWorkstationWindowViewModel(IEditConfigurationViewModel editConfigurationViewModel,
            ISystemConnectionsViewModel systemConnectionsViewModel, IGlobalWindowManager globalWindowManager, 
            IUserSession userSessionComponent, IWorkspaceManager workspaceManager)
        {
            EditConfigurationViewModel = editConfigurationViewModel;
            SystemConnectionsViewModel = systemConnectionsViewModel;
            _globalWindowManager = globalWindowManager;
            _userSessionComponent = userSessionComponent;
            _workspaceManager = workspaceManager;
            
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            CancelAndExitCommand = new RelayCommand<ICloseable>(ExecuteCancelAndExitCommand);
            // Apply and Save-and-close share one execute method and differ only in their
            // can-execute predicate from the edit view model; whether the window closes depends on
            // the parameter array passed in.
            SaveConfigurationCommand = new RelayCommand<object>(ExecuteSaveConfigurationCommand, EditConfigurationViewModel.CanExecuteApplyConfigurationCommand);
            SaveAndCloseConfigurationCommand = new RelayCommand<object>(ExecuteSaveConfigurationCommand, EditConfigurationViewModel.CanExecuteSaveConfigurationCommand);
            // Asynchronous so the connection save can be awaited before the window closes.
            DoneCommand = new AsyncDelegateCommand<object>(ExecuteDoneCommand, CanExecuteDoneCommand);
            WindowClosingCommand = new RelayCommand(ExecuteWindowClosingCommand);

            // Validation errors can change whether Apply may run, so they refresh the enabled
            // state of SaveConfigurationCommand.
            EditConfigurationViewModel.ConfigurationModel.ErrorsChanged += ConfigurationModel_ErrorsChanged;
            EditConfigurationViewModel.ConfigurationModel.PropertyChanged += EditConfigurationModel_PropertyChanged;

            // Initial values from the last saved model; the same two assignments recur wherever
            // the saved model may have changed.
            SavedWorkstationSettingsValid = EditConfigurationViewModel.LastSavedConfigurationModel.ValidateObject();
            NoSystemConnections = EditConfigurationViewModel.LastSavedConfigurationModel.Sites.Count == 0;

            Messenger.Default.Register<ConfigurationSavedMessage>(this, ConfigurationSavedMessageReceived);

        }

        void EditConfigurationModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the mode only when it differs, so the connection settings carry the mode
            // chosen on the workstation tab without a redundant assignment.
            if (e.PropertyName.Equals("WorkstationMode") && SystemConnectionsViewModel.ConfigurationModel.WorkstationMode != EditConfigurationViewModel.ConfigurationModel.WorkstationMode)
            {
                SystemConnectionsViewModel.ConfigurationModel.WorkstationMode = EditConfigurationViewModel.ConfigurationModel.WorkstationMode;
            }
            else if (e.PropertyName.Equals("LastSavedConfigurationModel"))
            {
                SavedWorkstationSettingsValid = EditConfigurationViewModel.LastSavedConfigurationModel.ValidateObject();
                NoSystemConnections = EditConfigurationViewModel.LastSavedConfigurationModel.Sites.Count == 0;
            }
        }

        /// <summary>
        /// The message's contents are not used; it only prompts the same recomputation from the
        /// edit view model.
        /// </summary>
        private void ConfigurationSavedMessageReceived(ConfigurationSavedMessage obj)
        {
            SavedWorkstationSettingsValid = EditConfigurationViewModel.LastSavedConfigurationModel.ValidateObject();
            NoSystemConnections = EditConfigurationViewModel.LastSavedConfigurationModel.Sites.Count == 0;
        }

        public bool SavedWorkstationSettingsValid
        {
            get => _savedWorkstationSettingsValid;
            set
            {
                // Set raises PropertyChanged only when the value actually changes.
                Set(ref _savedWorkstationSettingsValid, value);
            }
        }
        public bool NoSystemConnections
        {
            get => _noSystemConnections;
            set
            {
                Set(ref _noSystemConnections, value);
            }
        }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                // Notifies only on a real change, so assigning the same index raises nothing.
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    NotifyPropertyChanged("SelectedTabIndex");
                }
            }
        }

        public bool IsInitialConfiguration
        {
            get => _isInitialConfiguration;
            // Pushes the value to both child view models and notifies on every assignment, even an
            // unchanged one.
            set
            {
                _isInitialConfiguration = value;
                EditConfigurationViewModel.IsInitialConfiguration = value;
                SystemConnectionsViewModel.IsInitialConfiguration = value;
                NotifyPropertyChanged("IsInitialConfiguration");
            }
        }

        public bool IsLocalAdmin { get; set;  }

        /// <summary>
        /// Three outcomes: unsaved edits ask Yes or No, where Yes discards them through Cancel and
        /// closes and No leaves the window open; clean edits that still require a log off show an
        /// OK dialog that closes the window and logs off; otherwise the window closes at once. A
        /// null closeable skips closing in every branch.
        /// </summary>
        private void ExecuteCancelCommand(ICloseable closeable)
        {
            var myWindowCloseable = closeable;

            if (EditConfigurationViewModel.IsDirty)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.CancelConfirmationTitle,
                    PhoenixStrings.CancelConfirmationText,
                    new DialogButtonModel(PhoenixStrings.YesButtonContent, new StrongActionRelayCommand(() =>
                        {
                            DispatchHelper.DispatchIfNeeded(Application.Current, () =>
                            {
                                EditConfigurationViewModel.Cancel();
                                myWindowCloseable?.Close();
                            });
                        }
                    )),
                    new DialogButtonDefaultCancel(PhoenixStrings.NoButtonContent)));
            }
            else if (EditConfigurationViewModel.MustLogout)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.LogOffRequiredTitle,
                    PhoenixStrings.LogOffRequiredText, 
                    new DialogButtonModel(PhoenixStrings.OkButton, new StrongActionRelayCommand(() =>
                    {
                        DispatchHelper.DispatchIfNeeded(Application.Current, () =>
                        {
                            myWindowCloseable?.Close();
                        });
                        _userSessionComponent.LogOff();
                    }))));
            }
            else
            {
                myWindowCloseable?.Close();
            }
        }

        private void ExecuteCancelAndExitCommand(ICloseable closeable)
        {
            // Ignores the closeable and shuts down the whole application.
            _globalWindowManager.ShutdownApplication();
        }

        /// <summary>
        /// The parameter must be an object array, and the whole array is passed to the save. A
        /// third element that is an ICloseable makes this a save-and-close: after a successful save
        /// the window closes and a follow-up dialog may appear. An array of two elements only saves
        /// and refreshes the buttons.
        /// </summary>
        private async void ExecuteSaveConfigurationCommand(object parameter)
        {
            var parameters = (object[]) parameter;
            var saveConfigurationAsync = await EditConfigurationViewModel.SaveConfigurationAsync(parameter);

            // The save can change dirty and valid state, so both buttons re-query their
            // predicates.
            SaveConfigurationCommand.RaiseCanExecuteChanged();
            SaveAndCloseConfigurationCommand.RaiseCanExecuteChanged();

            if (parameters.Length > 2)
            {
                var windowCloseable = parameters[2] as ICloseable;
                if (saveConfigurationAsync && windowCloseable != null)
                {
                    windowCloseable.Close();
                    // During initial setup on a normal display with at least one site, an OK-only
                    // notice is shown and the shared display and log off checks are skipped.
                    if (IsInitialConfiguration && !_globalWindowManager.IsSharedDisplayMode && 
                        EditConfigurationViewModel.ConfigurationModel.Sites.Count > 0)
                    {
                        _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                        PhoenixStrings.InitialSetupLogoutTitle,
                        PhoenixStrings.InitialSetupLogoutMessage,
                        new DialogButtonModel(PhoenixStrings.OkButton)));
                    }
                    else if (!ShutdownApplicationIfSharedDisplayMode())
                    {
                        // Reached only outside shared display mode; a log off required by either
                        // child view model is announced and carried out when OK is pressed.
                        if (EditConfigurationViewModel.MustLogout || SystemConnectionsViewModel.MustLogout)
                        {
                            // Leaving shared display mode: the workspace is marked not to be saved
                            // on the log off, and the shared display timer is disabled before the
                            // dialog.
                            if (EditConfigurationViewModel.SharedDisplayToNormalMode)
                            {
                                _workspaceManager.DoNotSaveWorkspaceOnLogoutOrExit = true;
                                _workspaceManager.DisableSharedDisplayTimer();
                            }
                            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                            PhoenixStrings.LogOffRequiredTitle,
                            PhoenixStrings.LogOffRequiredText,
                            new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() => { _userSessionComponent.LogOff(); } ))));
                        }
                    }
                }
            }
        }

        private bool CanExecuteDoneCommand(object parameter)
        {
            // Done is allowed unless a shared system list is selected without a path; for example
            // UseSharedSystemConfigList true with an empty SharedSystemsConfigPath disables it.
            return (!SystemConnectionsViewModel.ConfigurationModel.UseSharedSystemConfigList) ||
                   (!string.IsNullOrEmpty(SystemConnectionsViewModel.ConfigurationModel.SharedSystemsConfigPath));
        }

        private async Task ExecuteDoneCommand(object parameter)
        {
            // Expects exactly two elements, the password control then the closeable; any other
            // length saves with a null password control and leaves the window open.
            var parameters = (object[])parameter;
            object passwordControl = null;
            ICloseable windowCloseable = null;
            if (parameters.Length == 2)
            {
                passwordControl = parameters[0];
                windowCloseable = parameters[1] as ICloseable;
            }

            // Only a successful save closes the window and goes on to the exit or log off checks;
            // unlike the save command, there is no initial setup notice here.
            if (await SystemConnectionsViewModel.SaveCurrentConfiguration(passwordControl))
            {
                windowCloseable?.Close();
                if (!ShutdownApplicationIfSharedDisplayMode())
                {
                    if (EditConfigurationViewModel.MustLogout || SystemConnectionsViewModel.MustLogout)
                    {
                        if (EditConfigurationViewModel.SharedDisplayToNormalMode)
                        {
                            _workspaceManager.DoNotSaveWorkspaceOnLogoutOrExit = true;
                            _workspaceManager.DisableSharedDisplayTimer();
                        }
                        _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                        PhoenixStrings.LogOffRequiredTitle,
                        PhoenixStrings.LogOffRequiredText,
                        new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() => { _userSessionComponent.LogOff(); }))));
                    }
                }
            }
        }

        private void ExecuteWindowClosingCommand()
        {
            // Closing the window while IsLocalAdmin is set logs the user off.
            if (IsLocalAdmin)
            {
                _userSessionComponent.LogOff();
            }
        }

        /// <summary>
        /// Returns true after queuing the exit dialog, so callers skip their own log off prompt;
        /// the workspace is marked not to be saved before the dialog, and the application shuts
        /// down when OK is pressed.
        /// </summary>
        public bool ShutdownApplicationIfSharedDisplayMode()
        {
            if (_globalWindowManager.IsSharedDisplayMode)
            {
                _workspaceManager.DoNotSaveWorkspaceOnLogoutOrExit = true;
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.ExitRequiredTitle, PhoenixStrings.ExitRequiredText,
                    new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() => { _globalWindowManager.ShutdownApplication(); }))));
                return true;
            }

            return false;
        }

        private void ConfigurationModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            SaveConfigurationCommand.RaiseCanExecuteChanged();
        }

        public override void Cleanup()
        {
            // Detaches the handlers added in the constructor so the configuration model stops
            // calling into this view model.
            EditConfigurationViewModel.ConfigurationModel.ErrorsChanged -= ConfigurationModel_ErrorsChanged;
            EditConfigurationViewModel.ConfigurationModel.PropertyChanged -= EditConfigurationModel_PropertyChanged;
            base.Cleanup();
        }
    }
}
