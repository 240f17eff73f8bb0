/*
 * Drives the user menu. It holds the logged-in user's name, friendly name and site label, and
 * exposes commands that mostly forward to the global window manager or the help helper to open
 * windows, log off or exit. State arrives through the default Messenger: a login message sets the
 * site label, starts loading the user object and refreshes the export and tag permissions. A
 * configuration save refreshes the site name, and a credentials update may replace the friendly
 * name. Several CanExecute checks read _user, which stays null until the asynchronous load
 * succeeds. Two preference toggles read and write the workspace manager's UserPreferences
 * directly.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.View;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;


namespace Dranetia.Phoenix.UI.Prime.User
{
    public class UserViewModel : SeViewModelBase
    {
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ILoginManager _loginManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISavedViewManager _savedViewManager;
        private readonly IHelpHelper _helpFilesHelper;
        private readonly ISecurityManager _securityManager;
        private readonly IUserLoginService _userLoginService;

        private string _userName;
        private string _friendlyName;
        private string _siteName;
        private bool _showSiteName;
        /// <summary>
        /// Assigned only by LoadUserObjectAsync. While it is null, the saved views and view
        /// launcher commands report false, and preferences are allowed only in multi-site mode.
        /// </summary>
        private ISerUser _user;
        private bool _userCanManageExports;
        private bool _canManageTags;

        public UserViewModel(IWorkspaceManager workspaceManager,
            ILoginManager loginManager,
            IGlobalWindowManager globalWindowManager,
            ISavedViewManager savedViewManager,
            IHelpHelper helpFilesHelper,
            ISecurityManager securityManager,
            IUserLoginService userLoginService)
        {
            this._workspaceManager = workspaceManager;
            this._loginManager = loginManager;
            this._globalWindowManager = globalWindowManager;
            this._savedViewManager = savedViewManager;
            this._helpFilesHelper = helpFilesHelper;
            this._securityManager = securityManager;
            this._userLoginService = userLoginService;

            // CanExecute delegates are evaluated whenever they are queried, so they reflect _user
            // and the configuration at that moment, not at construction.
            this.ExitCommand = new RelayCommand<DependencyObject>(this.ExecuteExitCommand);
            this.SavedViewsCommand = new RelayCommand(this.ExecuteSavedViewsCommand, this.CanExecuteSavedViewsCommand);
            this.SavedViewLauncherCommand = new RelayCommand(this.ExecuteSavedViewLauncherCommand, this.CanExecuteSavedViewLauncherCommand);
            this.UserPreferencesCommand = new RelayCommand(this.ExecuteUserPreferencesCommand, this.CanShowPreferences);
            this.WorkstationConfigureCommand = new RelayCommand(this.ExecuteWorkstationConfigureCommand);
            this.LogOffCommand = new RelayCommand(this.ExecuteLogOffCommand, this.CanShowLogOff);
            this.KeyboardShortcutsCommand = new RelayCommand(this.ExecuteKeyboardShortcutsCommand);
            this.AboutMenuCommand = new RelayCommand(this.ExecuteAboutMenuCommand);
            this.ExportArchiveCommand = new RelayCommand(this.ExecuteExportArchiveCommand, this.CanShowExportArchiveWindow);
            this.HelpMenuCommand = new RelayCommand(this.ExecuteHelpMenuCommand);
            this.ManageTagsCommand = new RelayCommand(ExecuteManageTagsCommand);
            this.EventViewerCommand = new RelayCommand(ExecuteEventViewerCommand);

            // These three handlers, and the methods they call, are what set the user, site and
            // permission state in this class.
            Messenger.Default.Register<UserLoginMessage>(this, UserLoginMessageReceived);
            Messenger.Default.Register<ConfigurationSavedMessage>(this, ConfigurationSavedMessageReceived);
            Messenger.Default.Register<MsaCredentialsUpdatedMessage>(this, MsaCredentialsUpdatedMessageReceieved);
        }

        #region Commands


        public RelayCommand<DependencyObject> ExitCommand { get; private set; }
        public RelayCommand LogOffCommand { get; private set; }
        public RelayCommand UserPreferencesCommand { get; private set; }
        public RelayCommand WorkstationConfigureCommand { get; private set; }
        public RelayCommand AboutMenuCommand { get; private set; }
        public RelayCommand HelpMenuCommand { get; private set; }
        public RelayCommand KeyboardShortcutsCommand { get; private set; }
        public RelayCommand ExportArchiveCommand { get; private set; }
        public RelayCommand SavedViewsCommand { get; private set; }
        public RelayCommand SavedViewLauncherCommand { get; private set; }
        public RelayCommand ManageTagsCommand { get; private set; }
        public ICommand EventViewerCommand { get; }
        #endregion

        #region Properties

        public string UserName
        {
            get
            {
                return this._userName;
            }
            private set
            {
                this._userName = value;
                NotifyPropertyChanged("UserName");
            }
        }

        public string FriendlyName
        {
            get
            {
                return this._friendlyName;
            }
            private set
            {
                this._friendlyName = value;
                NotifyPropertyChanged("FriendlyName");
            }
        }

        public string SiteName
        {
            get
            {
                return this._siteName;
            }
            private set
            {
                // Unlike UserName and FriendlyName, SiteName raises change notification only when
                // the value actually differs.
                if (this._siteName != value)
                {
                    this._siteName = value;
                    NotifyPropertyChanged("SiteName");
                }
            }
        }

        public bool ShowSiteName
        {
            get
            {
                return this._showSiteName;
            }
            private set
            {
                this._showSiteName = value;
                NotifyPropertyChanged("ShowSiteName");
            }
        }

        public bool ShowSourceNames
        {
            get
            {
                // While no preferences are loaded, the getter reports false.
                if (this._workspaceManager.UserPreferences == null)
                {
                    return false;
                }
                return this._workspaceManager.UserPreferences.ShowSourceNames;
            }
            set
            {
                // The setter writes straight into the shared preferences object and needs
                // UserPreferences to be non-null.
                if (this._workspaceManager.UserPreferences.ShowSourceNames != value)
                {
                    this._workspaceManager.UserPreferences.ShowSourceNames = value;
                    NotifyPropertyChanged("ShowSourceNames");
                }
            }
        }

        public bool ShowViewLauncherLink
        {
            // Computed on every read, with no change notification of its own. It is true in
            // multi-site mode or when the saved view manager reports launch permission.
            get { return this._loginManager.ConfigurationModel.UseMultipleSites || this.SavedViewManager.HasLaunchRemoteViewsPermissions; }
        }

        public bool ShowThumbnailsInInfoPanels
        {
            get
            {
                if (this._workspaceManager.UserPreferences == null)
                {
                    return false;
                }
                return this._workspaceManager.UserPreferences.ShowThumbnailsInInfoPanels;
            }
            set
            {
                // Same pattern as ShowSourceNames: the getter tolerates null preferences, and the
                // setter requires them.
                if (this._workspaceManager.UserPreferences.ShowThumbnailsInInfoPanels != value)
                {
                    this._workspaceManager.UserPreferences.ShowThumbnailsInInfoPanels = value;
                    NotifyPropertyChanged("ShowThumbnailsInInfoPanels");
                }
            }
        }

        public bool UserCanManageExports
        {
            get { return this._userCanManageExports; }
            // Set after each login by SetManageExportsPermission, and notifies only when the value
            // changes.
            set
            {
                if (this._userCanManageExports != value)
                {
                    this._userCanManageExports = value;
                    NotifyPropertyChanged("UserCanManageExports");
                }
            }
        }

        public bool CanManageTags
        {
            get { return this._canManageTags; }
            set
            {
                Set(ref this._canManageTags, value);
            }
        }

        public ISavedViewManager SavedViewManager
        {
            get { return _savedViewManager; }
        }

        public bool IsEventViewerEnabled { get; private set; } = false;

        #endregion

        private void ExecuteExitCommand(DependencyObject sender)
        {
            Window parent = null;
            // The window that contains the clicked element, or null when there is no sender, is
            // passed to the exit prompt.
            if (sender != null)
            {
                parent = Window.GetWindow(sender);
            }

            this._globalWindowManager.PromptToExitApplication(parent);
        }

        private bool CanExecuteSavedViewsCommand()
        {
            // Saved views are offered only once the user object has loaded and the user is not a
            // local admin.
            return this._user != null && !this._user.IsLocalAdmin;
        }

        private void ExecuteSavedViewsCommand()
        {
            this._globalWindowManager.ShowSavedViewsWindow();
        }

        private bool CanExecuteSavedViewLauncherCommand()
        {
            return this._user != null;
        }

        /// <summary>
        /// Opens the view launcher only when some destination device exists. It first checks the
        /// cached device resources for a CameraUiMongoose device, then falls back to fetching UI
        /// and monitor devices from the repository.
        /// </summary>
        private async void ExecuteSavedViewLauncherCommand(){
            var devicesFound = this._securityManager.Repository.Devices.Resources?.Any(dev => dev.DeviceType == DeviceType.CameraUiMongoose);
            // devicesFound is a nullable bool that is null when no cached resources exist. !null
            // is null and null ?? true is true, so a missing cache and a cache without a match
            // both lead to the fetch.
            if (!devicesFound ?? true)
            {
                try
                {
                    devicesFound = (await this._securityManager.Repository.Devices.GetUiAndMonitorDevicesAsync()).Any();
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                    // A failed fetch shows the exception's message in an error dialog and returns
                    // before the launcher opens.
                    this._globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(
                        PhoenixStrings.ErrorLabel,
                        ex.Message, null));
                    return;
                }
            }

            // Reached with a cached true, or with the fetched result. An empty fetch result shows
            // the no-destinations error instead of the launcher.
            if (!devicesFound ?? true)
            {
                var errorDialog = new ErrorDialogViewModel(
                    PhoenixStrings.ErrorLabel,
                    PhoenixStrings.NoDestinationsFound, null);

                this._globalWindowManager.ShowErrorDialog(errorDialog);
                return;            
            }
                
            this._globalWindowManager.ShowSavedViewLauncherWindow(SavedViewLauncherPosition.PRIME);
        }

        private void ExecuteUserPreferencesCommand()
        {
            var userPrefsViewModel = ViewModelLocator.LocateViewModel<UserPreferencesWindowViewModel>();
            // _user can still be null here, because CanShowPreferences also enables this command
            // in multi-site mode before any user has loaded.
            userPrefsViewModel.User = this._user;
            this._globalWindowManager.ShowUserPreferencesWindow(userPrefsViewModel);
        }

        private void ExecuteWorkstationConfigureCommand()
        {
            // The configure window opens only when the local admin prompt succeeds or is not
            // needed; a false result leaves it closed.
            if (this._userLoginService.PromptForLocalAdminIfNeeded())
            {
                var configureWsViewModel = ViewModelLocator.LocateViewModel<ConfigureWorkstationWindowViewModel>();
                this._globalWindowManager.ShowConfigureWorkstationWindow(configureWsViewModel);
            }
        }

        private void ExecuteLogOffCommand()
        {
            this._globalWindowManager.PromptToLogOff();
        }

        private void ExecuteKeyboardShortcutsCommand()
        {
            this._helpFilesHelper.ShowDeviceShortcuts();
        }

        private void ExecuteHelpMenuCommand()
        {
            this._helpFilesHelper.ShowHelp();
        }

        private void ExecuteAboutMenuCommand()
        {
            this._globalWindowManager.ShowAboutWindow();
        }

        private void ExecuteExportArchiveCommand()
        {
            this._globalWindowManager.ShowExportArchiveWindow();
        }

        private bool CanShowExportArchiveWindow()
        {
            return true;
        }

        private void ExecuteManageTagsCommand()
        {
            var folderTagsVm = CommonViewModelLocator.Resolve<FolderTagsViewModel>();
                
            // The folder tags view model comes from the common locator, while the tags window view
            // model is built fresh on each call with a null first argument and the shared
            // managers.
            var tagsWindow = new TagsWindowViewModel(null, this._securityManager, this._globalWindowManager,
                folderTagsVm);

                this._globalWindowManager.ShowTagsWindow(tagsWindow);
        }

        private void ExecuteEventViewerCommand()
        {
            _globalWindowManager.ShowEventViewerWindow();
        }

        /// <summary>
        /// Does nothing unless there is a message and a current user. The site label is hidden for
        /// local admins and in multi-site mode. Otherwise it shows CurrentSite.ServerAlias, which
        /// therefore must be non-null here, unlike in ConfigurationSavedMessageReceived.
        /// </summary>
        public void UserLoginMessageReceived(UserLoginMessage notificationMessage)
        {
            if (notificationMessage == null || this._loginManager.CurrentUser == null)
            {
                return;
            }

            bool siteNameInvalid = this._loginManager.CurrentUser.IsLocalAdmin ||
                this._loginManager.ConfigurationModel.UseMultipleSites;
            if (siteNameInvalid)
            {
                this.ShowSiteName = false;
            }
            else
            {
                this.SiteName = this._loginManager.ConfigurationModel.CurrentSite.ServerAlias;
                this.ShowSiteName = true;
            }

            // The load is async void and not awaited, so the permission steps below can run before
            // _user and UserName are set.
            this.LoadUserObjectAsync(notificationMessage.SerenitySystem);

            this.SetManageExportsPermission();
            // Tag management is enabled on every login, whoever the user is.
            CanManageTags = true;
        }

        public void ConfigurationSavedMessageReceived(ConfigurationSavedMessage message)
        {
            // The null-conditional access clears the name to null when no current site is
            // configured. SiteName's setter then notifies only if the value changed.
            this.SiteName = this._loginManager.ConfigurationModel.CurrentSite?.ServerAlias;
        }

        public void MsaCredentialsUpdatedMessageReceieved(MsaCredentialsUpdatedMessage message)
        {
            // The friendly name is replaced only in multi-site, no-credentials mode with a
            // non-empty saved username. Otherwise the name from the user object stays.
            if (this._loginManager.ConfigurationModel.UseMultipleSites &&
                this._loginManager.ConfigurationModel.MsaNoCredentialsMode &&
                !string.IsNullOrEmpty(message.MsaSavedUsername))
            {
                this.FriendlyName = message.MsaSavedUsername;
            }
        }

        /// <summary>
        /// A null system leaves everything unchanged. On success, both names come from the user
        /// object, and an empty or null Name is shown as "Unknown". Any exception, including one
        /// from a null user, shows "None". If GetUserAsync itself throws, _user keeps its earlier
        /// value.
        /// </summary>
        private async void LoadUserObjectAsync(ISerSystem serenitySystem)
        {
            if (serenitySystem != null)
            {
                try
                {
                    this._user = await serenitySystem.GetUserAsync();
                    this.UserName = this._user.Name;
                    this.FriendlyName = this._user.FriendlyName;
                    if (string.IsNullOrEmpty(this._user.Name))
                    {
                        this.UserName = "Unknown";
                    }
                }
                catch (Exception)
                {
                    this.UserName = "None";
                }
            }
        }

        private bool CanShowPreferences()
        {
            // Preferences need a loaded user who is not a local admin, except in multi-site mode,
            // where they are allowed even before the user loads.
            return (this._user != null && !this._user.IsLocalAdmin) || this._loginManager.ConfigurationModel.UseMultipleSites;
        }

        private bool CanChangePassword()
        {
            return this._user != null && this._user.CanChangePassword();
        }

        private bool CanShowLogOff()
        {
            return true;
        }

        /// <summary>
        /// Any exception while querying the export permission is logged and counts as no
        /// permission, so UserCanManageExports falls back to false after every login.
        /// </summary>
        private void SetManageExportsPermission()
        {
            var canManageExports = false;
            try
            {
                canManageExports = this._securityManager.SerSystem.HasManageExportsPermission();
            }
            catch (Exception ex)
            {
               Log.DebugException(ex);
            }
            UserCanManageExports = canManageExports;
        }

        /// <summary>
        /// Calls to a Conditional("DEBUG") method are left out of builds without the DEBUG symbol,
        /// and this method is the only place IsEventViewerEnabled becomes true.
        /// </summary>
        [Conditional("DEBUG")]
        private void EnabledEventViewerInDebugMode()
        {
            this.IsEventViewerEnabled = true;
        }
    }        
}
