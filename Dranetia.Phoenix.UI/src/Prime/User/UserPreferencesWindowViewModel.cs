/*
 * Backs the user preferences window. It exposes the workspace manager's user preferences for
 * binding, plus commands to change the password, reset warning dialogs, pick the snapshot folder,
 * save when the window closes, and close the window. Preference values are read and written
 * straight through to _workspaceManager.UserPreferences, so there is no local copy to commit or
 * discard. User must be set after construction before the password command can run. IsDirty is
 * driven from the window's code-behind, which cancels closing while it is true.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class UserPreferencesWindowViewModel : SeViewModelBase
    {
        #region Fields

        private readonly IWorkspaceManager _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ILoginManager _loginManager;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly IModalDialogService _modalDialogService;
        /// <summary>
        /// Reflects unsaved shortcut-binding changes; the window sets it from its shortcut
        /// bindings' saved state.
        /// </summary>
        private bool _isDirty;
        private ISerUser _user;
        #endregion

        #region Constructors

        public UserPreferencesWindowViewModel(IWorkspaceManager workspaceManager, IGlobalWindowManager globalWindowManager, ILoginManager loginManager, ISchedulerFactory schedulerFactory, IModalDialogService modalDialogService)
        {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _loginManager = loginManager;
            _schedulerFactory = schedulerFactory;
            _modalDialogService = modalDialogService;
            // The CanExecute check reads _user, so this command cannot run until User is assigned
            // a user allowed to change the password.
            ChangePasswordCommand = new RelayCommand(ExecuteChangePasswordCommand, CanChangePassword);
            ResetWarningsCommand = new AsyncDelegateCommand(ExecuteResetWarningsCommand);
            BrowseCommand = new RelayCommand(ExecuteBrowseCommand);
            WindowClosingCommand = new RelayCommand<CancelEventArgs>(ExecuteWindowClosingCommand);
            DoneCommand = new RelayCommand<ICloseable>(ExecuteDoneCommand);
        }
        #endregion

        #region Properties
        
        public ISerUser User
        {
            set { _user = value; NotifyPropertyChanged(nameof(User)); }
            get { return _user; }
        }

        public ISerPhxUserPreferences UserPreferences
        {
            get { return _workspaceManager.UserPreferences; }
            // Replaces the workspace manager's preferences object, so every delegating property
            // below then reads from the new object.
            set { _workspaceManager.UserPreferences = value; NotifyPropertyChanged(nameof(UserPreferences)); }

        }
        
        public string FolderPath
        {
            // Passes straight through to UserPreferences.SnapshotFolderPath. ExecuteBrowseCommand
            // writes through this setter so that the binding is notified.
            get { return UserPreferences.SnapshotFolderPath; }
            set
            {
                UserPreferences.SnapshotFolderPath = value;
                NotifyPropertyChanged(nameof(FolderPath));
            }
        }
        
        public bool IsPasswordPermissionWarningVisible
        {
            // True when there is no user or when the user may not change the password.
            get { return !CanChangePassword(); }
        }

        public bool IsPasswordSectionVisible
        {
            // The password section is hidden in multi-site mode.
            get { return !_loginManager.ConfigurationModel.UseMultipleSites; }
        }

        public bool ShowTimeInWindow
        {
            get { return UserPreferences.ShowTimeInWindow; }
            set
            {
                UserPreferences.ShowTimeInWindow = value;
                // Also switches the shared LiveClock on or off right away, so the clock follows
                // the setting as soon as it changes.
                LiveClock.Instance.IsEnabled = value;
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { Set(ref _isDirty, value); }
        }

        private bool CanChangePassword()
        {
            // A null user counts as not allowed.
            return _user != null && _user.CanChangePassword();
        }
        #endregion

        #region commands

        #region Public Properties

        public RelayCommand<UserPreferences> ChangeSectionCommand { get; private set; }

        public RelayCommand ChangePasswordCommand { get; private set;}

        public IAsyncCommand ResetWarningsCommand { get; private set; }

        public RelayCommand BrowseCommand { get; private set;}

        public RelayCommand<CancelEventArgs> WindowClosingCommand { get; private set; }

        public RelayCommand<ICloseable> DoneCommand { get; private set;}
 
        
        #endregion

        #region Command Handlers
        private void ExecuteChangePasswordCommand()
        {
            var viewModel = new ChangePasswordWindowViewModel(_schedulerFactory, _user, true);
            _globalWindowManager.ShowChangePasswordWindow(viewModel);
        }
        
        /// <summary>
        /// The method of handling '<see cref="ResetWarningsCommand"/>' command.  This will show confirmation message no matter to successfully finish or fail, because like this window, user can't do anything more
        /// </summary>
        /// <returns>A task which handles resetting all tips and warning dialogs</returns>
        private async Task ExecuteResetWarningsCommand()
        {
            try
            {
                // The success confirmation appears only after EnableAllWarningMessages completes.
                // A failure logs the error and shows the failure text instead, so the user gets a
                // dialog either way.
                await _workspaceManager.EnableAllWarningMessages();
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.ResetWarningsButton, PhoenixStrings.ResetWarningsConfirmationText, true,
                                                                                            new DialogButtonDefault()));
            }
            catch (Exception ex)
            {
                Log.Error("Failed to reset all tips and warning dialogs:", ex);
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.ResetWarningsButton, PhoenixStrings.ResetWarningsFailedText, false,
                                                                                            new DialogButtonDefault()));  
            }
        }

        private void ExecuteBrowseCommand()
        {
            var dlg = new FolderBrowserDialog();
            // The folder changes only when the dialog returns OK; cancelling keeps the current
            // path.
            if (_modalDialogService.ShowModalDialog(dlg) == DialogResult.OK)
            {
                FolderPath = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Saves the client data object when the window closes. The CancelEventArgs argument is not
        /// inspected, so this never cancels the close.
        /// </summary>
        private async void ExecuteWindowClosingCommand(CancelEventArgs obj)
        {
            await _workspaceManager.SaveClientDataObject();
        }

        private void ExecuteDoneCommand(ICloseable closable)
        {
            // With no closable passed, the command does nothing.
            closable?.Close();
        } 

        #endregion

        #endregion

    }
}
