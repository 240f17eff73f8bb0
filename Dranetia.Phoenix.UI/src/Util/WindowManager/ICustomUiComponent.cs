using Dranetia.Phoenix.Common.Dialogs.ExpirationWarning;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System.Collections.Generic;
using System.Windows;
using Dranetia.Serenity.Messages;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// A service designed to manage all UI windows, including switching between windows, ZIndexes, OwnedWindows and etc.
    /// Windows added via this interface will go through cleanup during user/session logoff and most window attributes
    /// in this interface will be restored on login.
    /// When a window is closed it will be unmarked dirty.
    /// When the state of a window is changed it will be marked dirty.
    /// NOTE: If a window is closed, the session and prime will be cleaned up (if it is the only prime).
    /// </summary>
    public interface ICustomUiComponent
    {
        /// <summary>
        /// Creates the alerts banner window in the given view mode.
        /// </summary>
        AlertsBannerWindow NewAlertsBannerWindow(AlertsViewMode viewMode);

        /// <summary>
        /// Creates new instance of the login window as a child of itself.
        /// </summary>
        LoginWindow NewLoginWindow();

        /// <remarks>
        /// When a window is registered there are no rules as to which window 
        /// will own and be above this window either today, or in the future.
        /// Windows that were created via <see cref="ICustomUiComponent.ShowWindow{T}(bool,string,SeViewModelBase)" />
        /// are registered already.
        /// </remarks>
        void RegisterWindow(Window window);

        #region Global Dialogs

        /// <summary>
        /// Display a modeless dialog
        /// </summary>
        void ShowAboutWindow();

        /// <summary>
        /// Displays the add preset window.
        /// </summary>
        /// <param name="addPresetWindowViewModel">The view model for the window.</param>
        void ShowAddPresetWindow(AddPresetWindowViewModel addPresetWindowViewModel);

        /// <summary>
        /// Shows the window for changing the current user's password.
        /// </summary>
        /// <param name="changePasswordViewModel">View model associated with the window</param>
        void ShowChangePasswordWindow(ChangePasswordWindowViewModel changePasswordViewModel);

        /// <summary>
        /// Displays the shortcuts customization window.
        /// </summary>
        void ShowCustomShortcutsWindow();
        
        /// <summary>
        /// bOpenOnActiveTab chooses whether the edited data source opens on the active tab.
        /// </summary>
        void ShowEditDataSourceDialog(IxmeriaDataSourceModel dataSourceModel, bool bOpenOnActiveTab);

        /// <summary>
        /// Displays the window used while exporting video.
        /// </summary>
        void ShowExportArchiveWindow();

        /// <summary>
        /// Displays the exports trash bin window.
        /// </summary>
        void ShowExportsTrashBinWindow();

        /// <summary>
        /// Displays the monitor configuration window.
        /// </summary>
        void ShowMonitorConfigurationWindow(MonitorConfigurationWindowViewModel monitorConfigurationViewModel);
        /// <summary>
        /// Unlike the other Show methods, this one returns the window, so the caller can keep
        /// working with the launcher it placed.
        /// </summary>
        Window ShowSavedViewLauncherWindow(SavedViewLauncherPosition savedViewLauncherPosition);
        void ShowSavedViewsWindow();
        /// <summary>
        /// Shows the save preset window for the given view model.
        /// </summary>
        void ShowSavePresetWindow(SavePresetWindowViewModel savePresetViewModel);

        /// <summary>
        /// Show the single event viewer not found dialog
        /// </summary>
        void ShowEventViewerNotFoundDialog();

        /// <summary>
        /// Shows the server error dialog that is displayed when the server returns an error.
        /// </summary>
        void ShowServerErrorDialog();

        /// <summary>
        /// Shows a notification dialog alerting the user that the shared workstation settings
        /// are intended to be used with shared displays only.
        /// </summary>
        void ShowSharedDisplaySettingsDialog();
        /// <summary>
        /// Show the Start Export/Investigation Window where user
        /// can provide the preferences while exporting videos.
        /// </summary>
        void ShowStartExportDialog(StartExportDialogViewModel viewModel, Window ownerWindow = null);

        /// <summary>
        /// Show the custom quick export dialog on top of the investigation tab
        /// </summary>
        void ShowCustomQuickExportDialog(CustomQuickExportDialogViewModel viewModel, Window ownerWindow = null);
        /// <summary>
        /// ownerWindow is optional. When it is null, the component chooses the owner.
        /// </summary>
        void ShowAddNewClipDialog(AddNewClipDialogViewModel viewModel, Window ownerWindow = null);
        /// <summary>
        /// The owner is required here, unlike the other dialogs in this group.
        /// </summary>
        void ShowTabSaveAsWindow(TabSaveAsWindowViewModel tabSaveAsWindowViewModel, Window ownerWindow);

        /// <summary>
        /// Displays the tags window.
        /// </summary>
        /// <param name="tagsWindowViewModel">View model associated with the window.</param>
        void ShowTagsWindow(TagsWindowViewModel tagsWindowViewModel);
        /// <summary>
        /// Returns a plain bool instead of bool?, so callers cannot tell a dismissed dialog apart
        /// from a false choice.
        /// </summary>
        bool ShowTagsResultsDialog(TagsResultsDialogViewModel tagsResultsDialogViewModel);

        /// <summary>
        /// Displays the user preferences window.
        /// </summary>
        void ShowUserPreferencesWindow(UserPreferencesWindowViewModel userPreferencesViewModel);

        /// <summary>
        /// Shows the configure workstation window.
        /// </summary>
        void ShowConfigureWorkstationWindow(ConfigureWorkstationWindowViewModel configureWorkstationWindowViewModel, bool modal = true);

        /// <summary>
        /// Shows the configure system connection window.
        /// </summary>
        /// <returns>
        /// Dialog Results.Ok if Add or Save is clicked.  Dialog Results.Cancel if cancel is clicked.
        /// </returns>
        bool? ShowConfigureSystemConnectionWindow(
            ConfigureSystemConnectionWindowViewModel configureSiteConnectionWindowViewModel = null,
            Window parentWindow = null);

        /// <summary>
        /// Displays the export Site List window that will allow the user to
        /// designate a file path and name for the resulting CSV file.
        /// </summary>
        bool? ShowExportSiteListWindow(
            ExportSystemListWindowViewModel exportSiteListWindowViewModel,
            Window parentWindow = null);

        /// <summary>
        /// Displays the Import Site List window that will allow the user to
        /// choose a CSV file to import.
        /// </summary>
        /// <returns>True if the user clicks OK, False otherwise</returns>
        bool ShowImportSiteListWindow(
            ImportSystemListWindowViewModel importSiteListWindowViewModel,
            Window parentWindow = null);

        /// <summary>
        /// Shows the add custom field window.
        /// </summary>
        /// <returns>
        /// Dialog Results.Ok if Add is clicked.  Dialog Results.Cancel if cancel is clicked.
        /// </returns>
        bool? ShowAddCustomFieldWindow(AddCustomFieldWindowViewModel addCustomFieldWindowViewModel,
            Window parentWindow = null);

        /// <summary>
        /// Shows the system limit warning window.
        /// </summary>
        bool? ShowSystemLimitWarningWindow(SystemLimitWarningWindowViewModel systemLimitWarningWindowViewModel,
            Window parentWindow = null);

        /// <summary>
        /// Shows the local Admin Login Window
        /// </summary>
        bool? ShowLocalAdminLoginDialog();

        /// <summary>
        /// Shows the username/password dialog.
        /// </summary>
        bool? ShowUserCredentialsDialog(UserCredentialsWindowViewModel userCredentialsWindowViewModel);

        /// <summary>
        /// Shows a dialog notifying the user that the current Phoenix session was lost due to client/site communication failure,
        /// and that only local actions will be available until Phoenix re-establishes the connection or the user restarts the application.
        /// </summary>
        void ShowUserSessionErrorDialog(SerenitySessionExpiredMessage message = null);

        /// <summary>
        /// Create a new modal Window of the type Specified by <typeparamref name="T"/>. The Window
        /// creation process sets the Window's DataContext with the given <paramref name="viewModel"/>.
        ///
        /// Provide <paramref name="singleInstance"/> to cause all other windows of type <typeparamref name="T"/>
        /// unconditionally close before displaying this window.
        /// </summary>
        /// <typeparam name="T">the name of the window class to create. The class should contain a public constructor free of parameters.</typeparam>
        /// <param name="singleInstance">true to close all other <typeparamref name="T"/> windows before displaying this window</param>
        /// <param name="windowPositionSettingKey">When non-null, save the position of the window when it's closed, and whenever the open windows are arranged.</param>
        /// <param name="viewModel">The ViewModel to use for <see cref="FrameworkElement.DataContext"/></param>
        /// <returns>The fully-constructed window ready to display to the user. NULL when there was a problem creating the window.</returns>
        T ShowWindow<T>(bool singleInstance = false, string windowPositionSettingKey = null, SeViewModelBase viewModel = null) where T : Window;
        #endregion
        #region Management Windows and Dialogs

        /// <summary>
        /// Creates the prime window.
        /// </summary>
        /// <returns>
        /// The constructed prime window.
        /// NULL if there was an issue creating the window. <seealso cref="PrimeWindow.HasInitializationProblems" />
        /// </returns>
        PrimeWindow NewPrimeWindow(Point? windowPosition, double? height);

        /// <returns>
        /// The specified window.
        /// NULL if there was an issue creating the window.
        /// </returns>
        PrimeWindow UpdatePrimeWindowLocation(WindowContext windowContext);

        /// <summary>
        /// Constructs a tab window, a special-purpose window used to display windows.
        /// <para>
        /// The newly created window will have the ViewModel attached and if requested the window will be displayed
        /// </para>
        /// <para>
        /// Two Window Contructors can be provide: WindowContext or Point.
        /// This method resolves the issue of windows "Snapping back" to the screen they originated from if the user changes windows and doesn't apply changes.
        /// </para>
        /// <para>
        /// The Tab owning the window is expected to initialize the window Left/Top/Width/Height properties; but Height is not requird.
        /// </para>
        /// <para>
        /// The tab owning the window is expected to call <see cref="IWindowComponent.MoveAndResizeWindow(Window, WindowContext, bool)" /> to move and size the window, the user may also do this by dragging the window around.
        /// Initializing the window in other ways, typically by giving it a WindowStartupLocation, will cause problems with window placement.
        /// </para>
        /// </summary>
        /// <typeparam name="TViewModel">The type of the window's view model.</typeparam>
        /// <param name="windowContext">Provides the window context of the new tab window.</param>
        /// <param name="show">Provides an option if the tab window is to be shown after creation.</param>
        /// <returns>Newly created tab window</returns>
        TabWindow NewTabWindow<TViewModel>(WindowContext windowContext, bool show) where TViewModel : SeViewModelBase;

        /// <summary>
        /// Displays the Single Event Viewer Error Dialog
        /// </summary>
        /// <param name="viewModel">The View Model for Single Event Viewer Today.</param>
        void ShowErrorDialog(ErrorDialogViewModel viewModel);

        #endregion
        #region Select Event Window

        /// <summary>
        /// Shows the tab mode Select Event Window.
        /// </summary>
        SelectEventWindowViewModel ShowSelectEventWindow(IList<SituationModel> selectedSituations = null);

        /// <summary>
        /// Display a modal Window asking the user if they want to continue using the self-signed certificate.
        /// </summary>
        /// <param name="certificateWarningDialogViewModel">the new view model for the window</param>
        /// <returns><see langword="true" /> when the user said "Yes" - indicating they want to accept the self-signed certificate.</returns>
        bool ShowCertificateWarningDialog(CertificateWarningDialogViewModel certificateWarningDialogViewModel);

        /// <summary>
        /// Display a modal window to allow the user to add a new tag folder.
        /// </summary>
        /// <param name="viewModel">The View model for add folder tag dialog.</param>
        /// <param name="ownerWindow">The window that invokes this dialog.</param>
        bool ShowAddFolderTagDialog(AddFolderTagDialogViewModel viewModel, Window ownerWindow = null);

        /// <summary>
        /// Same contract as adding a tag folder, but edits an existing folder.
        /// </summary>
        bool ShowEditFolderTagDialog(EditFolderTagDialogViewModel viewModel, Window ownerWindow = null);

        /// <summary>
        /// Display a modal window to notify the user a future expiration or a past due license.
        /// </summary>
        /// <param name="licenseExpirations">the license expiration information for display in the window.</param>
        /// <param name="showSystemNames">true if the dialog window should show only one or expired systems; otherwise, false.</param>
        /// <param name="dialogType">Identifies which icon and message to present to the user as part of the warning</param>
        /// <param name="allowDismissing">true if the window should allow "Dismissal" from this set of windows; false otherwise.</param>
        /// <param name="allowSnoozing">true if the window should allow "Snoozing" (till you log-off and log-back-in)
        /// from within this set of windows; false otherwise.</param>
        /// <returns>The user's interaction with the dialog. TRUE signifies the user wants to snooze or dismiss,
        /// either of which are potentially different settings that either set the LocalSettingsModel or the
        /// RemoteSettingsModel to different values.</returns>
        bool ShowExpirationWarningDialog(IList<LicenseExpirationModel> licenseExpirations, bool showSystemNames, ExpirationWarningDialogType dialogType, bool allowDismissing, bool allowSnoozing);
        /// <summary>
        /// Show the Single Event Viewer Window
        /// </summary>
        void ShowEventViewerWindow();

        #endregion

        #region Systems List
        /// <summary>
        /// Launches the systems list window as a non-modal window, on its own thread
        /// </summary>
        void LaunchSystemsListWindow(SystemsListViewModel viewModel);

        /// <summary>
        /// Shows the Systems List Modal window.  If user makes change to list, a true is returned.
        /// true then means the datasource list needs to be refreshed for each tab.
        /// </summary>
        /// <param name="viewModel">View model for the systems list window</param>
        /// <returns>true then means the datasource list needs to be refreshed for each tab</returns>
        bool ShowEditSystemsListWindow(SystemsListViewModel viewModel);
        #endregion
        #region Audio lock failure
        /// <summary>
        /// Called by EditBookmarkVideoPopupWindow when we get a save result.  Determines whether to show AudioLockFailureDialog
        /// </summary>
        bool ShowAudioLockFailureDialog(IEditBookmarkView editBookmarkView, SaveBookmarkResultType? saveResult);
        #endregion
    }
}
