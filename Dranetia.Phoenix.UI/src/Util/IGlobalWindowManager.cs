using Functional.Option;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.View;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using static System.Net.Mime.MediaTypeNames;

namespace Dranetia.Phoenix.UI.Util
{
   /// <summary>
   /// "Global" here means that it is not related to any tab or to the MainWindow
   /// (these types are to be in both the Investigation and Viewer versions)
   /// </summary>
   public interface IGlobalWindowManager : IWindowManager, ICommonGlobalWindowManager
   {
      /// <summary>
      /// Returns the app's windows in an order the implementation defines; callers that pick the
      /// first or last entry depend on that order.
      /// </summary>
      IEnumerable<Window> GetSortedWindows();

      #region Prime
      PrimeView PrimeView { get; }
      PrimeViewModel PrimeViewModel { get; }
      /// <summary>
      /// Both arguments are optional; when null the implementation picks the position and height.
      /// </summary>
      PrimeWindow NewPrimeWindow(Point? windowPosition, double? height);
		PrimeWindow UpdatePrimeWindowLocation(WindowContext windowContext);
		/// <summary>
		/// TViewModel sets which tab view model the new window is built for; pass show as false to
		/// create the window without displaying it yet.
		/// </summary>
		TabWindow NewTabWindow<TViewModel>(WindowContext windowContext, bool show = true)
         where TViewModel : SeViewModelBase;
      IList<TWindow> GetOpenedWindows<TWindow>()
        where TWindow : Window;

      /// <summary>
      /// Awaitable, so callers can wait for every window of the type to close before going on;
      /// performCleanup says whether the cleanup work runs as each window closes.
      /// </summary>
      Task CloseOpenedWindows<TWindow>(bool performCleanup)
        where TWindow : Window;
      #endregion

      Task StartApplicationAsync();

		#region Global dialogs
		/// <summary>
		/// The result is nullable in the usual WPF dialog sense: true or false for a choice, null
		/// when no result was set.
		/// </summary>
		bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, ISerWindow owner = null);
		/// <summary>
		/// Same as the overload above, but for callers that hold a plain WPF Window rather than an
		/// ISerWindow.
		/// </summary>
		bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, Window owner);

		void ShowChangePasswordWindow(ChangePasswordWindowViewModel changePasswordViewModel);
      void ShowUserPreferencesWindow(UserPreferencesWindowViewModel userPreferencesViewModel);
      void ShowConfigureWorkstationWindow(ConfigureWorkstationWindowViewModel configurationWindowViewModel);
      bool? ShowConfigureSystemConnectionWindow(ConfigureSystemConnectionWindowViewModel configureSiteConnectionWindowViewModel, Window parentWindow = null);
      bool? ShowExportSiteListWindow(ExportSystemListWindowViewModel exportSiteListWindowViewModel, Window parentWindow = null);
      /// <summary>
      /// Unlike its sibling dialogs this returns a plain bool, so a dismissed import and a
      /// cancelled import look the same.
      /// </summary>
      bool ShowImportSiteListWindow(ImportSystemListWindowViewModel importSiteListWindowViewModel, Window parentWindow = null);
      bool? ShowAddCustomFieldWindow(AddCustomFieldWindowViewModel addCustomFieldWindowViewModel, Window parentWindow = null);
      bool? ShowSystemLimitWarningWindow(SystemLimitWarningWindowViewModel systemLimitWarningWindowViewModel, Window parentWindow = null);
      bool? ShowLocalAdminLoginDialog();
      bool? ShowUserCredentialsDialog(UserCredentialsWindowViewModel userCredentialsWindowViewModel);

      #endregion

      #region Global modeless windows
      /// <summary>
      /// The position value decides whether the launcher opens against the active tab or against
      /// the prime window.
      /// </summary>
      Window ShowSavedViewLauncherWindow(SavedViewLauncherPosition savedViewLauncherPosition);

      void ShowSavePresetWindow(SavePresetWindowViewModel savePresetViewModel);
      void ShowAboutWindow(); // is not owned by any window
      #endregion Global modeless windows

      void ShowMonitorConfigurationWindow(MonitorConfigurationWindowViewModel viewModel);

      #region Multi-window
      void ShowTabSaveAsWindow(TabSaveAsWindowViewModel tabSaveAsWindowViewModel, Window ownerWindow);
      void ShowSavedViewsWindow();
      void ShowCustomShortcutsWindow();
      void ShowExportArchiveWindow();
      void ShowExportsTrashBinWindow();
      void ShowSharedDisplaySettingsDialog();
      #endregion Multi-window

      System.Drawing.RectangleF GetWindowRect(Window window);
      /// <summary>
      /// When minimizeIfOffScreen is true, a window whose saved bounds fall off every screen is
      /// minimized rather than placed where it cannot be seen.
      /// </summary>
      void MoveAndResizeWindow(Window window, WindowContext windowContext, bool minimizeIfOffScreen = false);

      #region Exceptions
      void ShowEventViewerNotFoundDialog();
      void ShowServerErrorDialog();
      void ShowUserSessionErrorDialog();
      #endregion
      void PromptToExitApplication(Window ownerWindow);

      #region Export Manager

      void ShowStartExportDialog(StartExportDialogViewModel viewModel, Window ownerWindow = null);

      void ShowCustomQuickExportDialog(CustomQuickExportDialogViewModel viewModel, Window ownerWindow = null);

      /// <summary>
      /// Registers the window as an active window that is open in the app scope.
      /// This means closing the window sets the mainwindows's datacontext to one of the other active windows.
      /// </summary>
      /// <param name="window"></param>
      void RegisterWindow(Window window);

      /// <summary>
      /// Item1 says whether log off or exit may go ahead; Item2 carries the text explaining why not
      /// when Item1 is false.
      /// </summary>
      Tuple<bool, string> IsReadyToLogOffOrExitApplication();
      #endregion

      /// <summary>
      /// Can be singleton or not
      /// </summary>
      /// <typeparam name="T"></typeparam>
      /// <param name="singleInstance"></param>
      /// <param name="windowPositionSettingKey"></param>
      /// <param name="viewModel"></param>
      /// <returns></returns>
      T ShowWindow<T>(bool singleInstance = false, string windowPositionSettingKey = null, SeViewModelBase viewModel = null)
        where T : Window;

      void ShowProgressDialog(ProgressDialogViewModel progressDialogViewModel);

      void PromptToLogOff();

      /// <summary>
      /// Sends user app closing message to plugins. Then closes the main application.
      /// </summary>
      void ShutdownApplication();

      /// <summary>
      /// With returnFirstIfNoActive false the result may be null when no container is active.
      /// </summary>
      TabContainerViewModelBase GetActiveTabContainerViewModel(bool returnFirstIfNoActive);

      /// <summary>
      /// bOpenOnActiveTab picks whether the edited source opens on the active tab.
      /// </summary>
      void ShowEditDataSourceDialog(IxmeriaDataSourceModel dataSourceModel, bool bOpenOnActiveTab);

      void CloseWindow(CommonViewModelBase windowViewModel);

      void ShowTagsWindow(TagsWindowViewModel tagsWindowViewModel);

      bool ShowTagsResultsDialog(TagsResultsDialogViewModel tagsResultsDialogViewModel);
      void ShowAddPresetWindow(AddPresetWindowViewModel addPresetWindowViewModel);

      void ShowEventViewerWindow();
      /// <summary>
      /// Takes the window and the data context together so the call only clears the context it was
      /// given.
      /// </summary>
      void ClearDataContext(ISerWindow serWindow, object dataContext);

      /// <summary>
      /// requestSaveWorkspace says whether the workspace is saved as part of logging out.
      /// </summary>
      Task UserLoggedOut(bool requestSaveWorkspace);

      #region Shared Display
		/// <summary>
		/// While this is true, the shared display dialogs and the workspace manager's shared
		/// display timer are in use.
		/// </summary>
		Boolean IsSharedDisplayMode { get; set; }
		string WorkstationName { get; set; }
		#endregion

		/// <summary>
		/// Shows the 'Add new Clip' dialog.
		/// </summary>
		/// <param name="viewModel">The data context of the dialog.</param>
		/// <param name="ownerWindow">The window that the dialog is owned by, or if null, main window.</param>
		void ShowAddNewClipDialog(AddNewClipDialogViewModel viewModel, Window ownerWindow = null);

      bool ShowCertificateWarningDialog(CertificateWarningDialogViewModel certificateWarningDialogViewModel);


      /// <summary>
      /// Returns whether the edit was accepted, so callers save only on true.
      /// </summary>
      bool ShowWorkspaceEditWindow(WorkspaceDefinitionModel workspaceDefinition);
      bool ShowTabEditWindow(TabDefinitionModel tabDefinition);
      bool ShowAddFolderTagDialog(AddFolderTagDialogViewModel viewModel, Window ownerWindow = null);
      bool ShowEditFolderTagDialog(EditFolderTagDialogViewModel viewModel, Window ownerWindow = null);
      void ShowLoadSharedMasterListConfigurationWarning(LoadSharedConfigResult loadResult, bool cacheFilesExist);
      bool ShowSaveSharedMasterListConfigurationWarning();
      // Try to find owner window by the IsActive == true
      // Try the owner window first...
      // ...then the selected, active Tab window
      // ...then iterate the tabs and return the first window that has a selected tab.
      // ...then iterate the tabs and return the first window found.
      // ...then the InvestigationTab window if there are no workspaces
      // ...lastly, the main window (P.UI.Prime.Window) or InvestigationWindow depending on UI version.
      Window GetParentWindowOrNull(TabViewModelBase tabViewModel);
      void LaunchEnhancedSystemsListWindow(SystemsListViewModel viewModel);
      bool ShowEnhancedSystemsListEditWindow(SystemsListViewModel viewModel);
      bool IsMapCellLoaded();
      /// <summary>
      /// Only cells whose view model is of type T, in tabs that are currently active, are returned.
      /// </summary>
      IList<T> GetCellViewModelsInActiveTabs<T>() where T : CellViewModelBase;
	}
}
