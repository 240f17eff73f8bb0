/*
 * Covers workspaces, tabs and tab windows. It holds the active workspace, the definition
 * collections, user and global preferences, saved filters and warning states, and offers calls to
 * create, open, load, save, reload and delete workspaces and tabs. Callers state how content was
 * launched through LaunchContentSourceTriggerType, and keyboard shortcut checks narrow their
 * search with KeyboardShortcutSearchOptions. LoadAsync takes an ISerUser, and the persistence
 * calls return Task.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Windows;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Cell;
using static System.Collections.Specialized.BitVector32;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Serenity.Enums;
using System.Collections;

namespace Dranetia.Phoenix.UI.Util
{
   public interface IWorkspaceManager
   {
      // I don't like exposing this but it seems neccesary to stop save from breaking at certain times.
      bool IsWorkspaceLoading { get; set; }
      // Whether or not we have gotten to the save prompt to save user preferences.
      bool IsClientDataObjectLoaded { get; }

      // This is here because passing it around arguments from the dataSourceManager and GSFpeedDial was getting messy.
      ISerWorkspace ActiveWorkspace { get; set; }
      /// <summary>
      /// These are observable collections, so bound UI can follow added and removed workspace, tab
      /// and predefined layout definitions.
      /// </summary>
      ObservableCollection<WorkspaceDefinitionModel> WorkspaceDefinitions { get; }
      ObservableCollection<TabDefinitionModel> TabDefinitions { get; }
      ObservableCollection<TabDefinitionModel> PredefinedLayoutDefinitions { get; }

      /// <summary>
      /// User and global preferences share the ISerPhxUserPreferences type. Both can be fetched
      /// asynchronously, only the global ones have a save call, and UserPreferences can also be
      /// replaced directly through its setter.
      /// </summary>
      Task<ISerPhxUserPreferences> GetUserPreferences();

      Task<ISerPhxUserPreferences> GetGlobalPreferences();

      Task SaveGlobalPreferences(ISerPhxUserPreferences globalPreferences);

      ISerPhxUserPreferences UserPreferences { get; set; }

      /// <summary>
      /// This is a string-to-string dictionary that callers can replace as a whole through the
      /// setter.
      /// </summary>
      IDictionary<string, string> SavedPluginPasswords { get; set; }

      /// <summary>
      /// SavedFilters and CurrentFilter are read-only here, so SaveFilters is the member that takes
      /// a new filter list and current filter.
      /// </summary>
      IList<ISerSavedFilter> SavedFilters { get; }

      ISerSavedFilter CurrentFilter { get; }

      /// <summary>
      /// Returns a bool. The tab window, forceNewWindow and newWindowPlacement are optional, so a
      /// minimal call passes only the definition and the trigger.
      /// </summary>
      bool OpenTab(
      ITabDefinitionModel tabDefinitionModel,
      LaunchContentSourceTriggerType sourceTrigger,
      TabWindow tabWindow = null,
      bool forceNewWindow = false, Rect? newWindowPlacement = null);

      ISerUser CurrentUser { get; }

      IList<ISerWindow> RecentlyCreatedSerWindows { get; }

      ISerTab ActiveSerTab { get; }

      bool IsMapLoaded { get; }

		ISerAddNewTabListFilter AddNewTabListFilter { get; set; }

		ISerTabListFilter TabListFilter { get; set; }

		ISerWorkspaceListFilter WorkspaceListFilter { get; set; }

		IOnScreenDataSourceManager OnScreenDataSourceManager { get; }

		/// <summary>
		/// The three tab factories share one shape: a cell grid layout goes in and an ISerTab comes
		/// out.
		/// </summary>
		ISerTab CreateTab(ISerCellGridDefinition layout);
      ISerTab CreateInvestigationTab(ISerCellGridDefinition layout);
      ISerTab CreateTrafficXpertTab(ISerCellGridDefinition layout);

      Task LoadAsync(ISerUser serUser);

      /// <summary>
      /// The one-argument overload below leaves out the keepOpenedWindows and useWorkspaceAsGiven
      /// flags.
      /// </summary>
      Task LoadWorkspace(ISerWorkspace serWorkspace, bool keepOpenedWindows, bool useWorkspaceAsGiven);
      Task LoadWorkspace(ISerWorkspace serWorkspace);

      #region Opening new tabs
      /// <summary>
      /// The five overloads accept one tab, several tabs, data sources, start infos or cell start
      /// infos. All of them share the placement, maximize and trigger parameters.
      /// </summary>
      TabWindow OpenNewTabWindow(ISerTab serTab, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger);
      TabWindow OpenNewTabWindow(IList<ISerTab> serTabs, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger);
      /// <summary>
      /// Only this overload returns ITabWindow rather than TabWindow. It and the start-info
      /// overload are the only ones that take an optional TabCellsPlaybackState.
      /// </summary>
      ITabWindow OpenNewTabWindow(IList<ISerDataSource> dataSources, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger,TabCellsPlaybackState playbackStateOfTabCells = null);
      TabWindow OpenNewTabWindow(IList<IDataSourceStartInfo> launchContents, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger, TabCellsPlaybackState playbackStateOfTabCells = null);
      TabWindow OpenNewTabWindow(IList<IHaveCellStartInfo> cellContent, Rect? placement, bool showMaximized, LaunchContentSourceTriggerType sourceTrigger);
      #endregion

      Task SaveCurrentWorkspaceAsync();

      Task SaveWorkspacesAsync(IList<WorkspaceDefinitionModel> serWorkspaces);

      void SaveFilters(List<ISerSavedFilter> serFilters, ISerSavedFilter serCurFilter);

      Task SaveTabsAsync(IList<ITabDefinitionModel> serTabs);

      /// <summary>
      /// Saves a tab view model under the given name and description, together with its shortcut
      /// display string and the global and collaborative flags.
      /// </summary>
      Task SaveTabAsync(TabViewModelBase tabViewModelBase,
            string saveAsName, string saveAsDescription, string keyboardShortcutDisplayString,
            bool isGlobal, bool isCollaborative);

      Task SaveClientDataObject();
      Task UpdateCollabTabAsync(TabViewModelBase tabViewModel);
		Task DeleteTabDefinitionAndTab(TabDefinitionModel tabDefinitionModel);
		Task DeleteWorkspaceDefinitionAndWorkspace(WorkspaceDefinitionModel deletedWorkspaceDefinitionModel);

		/// <summary>
		/// GetWindow is overloaded: this one maps an ISerTab to an ISerWindow, and the other maps
		/// an ISerWindow to a TabWindow.
		/// </summary>
		ISerWindow GetWindow(ISerTab tab);

      /// <summary>
      /// Map settings are looked up by a string id. GetDefaultMapSettings takes no id, and
      /// SaveMapSettings stores settings under a map id.
      /// </summary>
      ISerMapSettings GetMapSettings(string id);

      ISerMapSettings GetDefaultMapSettings();

      void SaveMapSettings(string mapId, ISerMapSettings mapSettings);

      /// <summary>
      /// Tries to return a window containing the given window ID.
      /// </summary>
      /// <param name="window"></param>
      /// <returns></returns>
      TabWindow GetWindow(ISerWindow window);

      TabViewModelBase GetActiveTabViewModel();

      TabViewModelBase GetMostRecentTabViewModel();

      TabViewModelBase GetCurrentSelectedTabViewModel(Window window);

      /// <summary>
      /// Gets the next available cell based on the selected logic switch.
      /// </summary>
      /// <returns></returns>
      CellViewModelBase GetNextAvailableCell(SourceDoubleClickOptions? forceDoubleClickOption = null, CellContentType? additionalReplaceableType = null);

      #region Creates
      ISerWorkspace CreateWorkspace();

      ISerWindow CreateWindow();

      ISerCell CreateCell();
      #endregion

      /// <summary>
      /// Warnings are identified by a string key. Snoozing takes an expiry time, disabling does
      /// not, and EnableAllWarningMessages takes no key at all.
      /// </summary>
      Task SnoozeWarningMessage(string warningKey, DateTime until);
      Task DisableWarningMessage(string warningKey);
      Task EnableAllWarningMessages();

      /// <summary>
      /// If the warning is snoozed, then the user has ONLY turned off warning. This function returns true even if the snooze is not expired
      /// </summary>
      /// <param name="warningKey"></param>
      /// <returns></returns>
      bool IsWarningMessageSnoozed(string warningKey);
      /// <summary>
      /// This returns whether or not the user has completely disabled a warning message from ever showing. The user can only re enable via the Manage Preferences dialog.
      /// </summary>
      /// <param name="warningKey"></param>
      /// <returns></returns>
      bool IsWarningMessageDisabled(string warningKey);

		/// <summary>
		/// The cell source is passed as an untyped object, and forceNewWindow defaults to false.
		/// </summary>
		Task LoadCellSourceInNextAvailableCell(object obj, LaunchContentSourceTriggerType sourceTrigger, bool forceNewWindow = false);
		Task ReloadWorkspacesAndTabsAsync();
		Task ReloadWorkspacesAsync();
		Task ReloadTabsAsync();
		/// <summary>
		/// Full screen lookups use a Guid: a cell id gives the tab view model, and a tab view model
		/// id gives its container or window.
		/// </summary>
		TabViewModelBase GetMappedTabViewModelOfFullScreenCell(Guid fullScreenCellId);
     TabContainerViewModelBase GetMappedTabContainerViewModelOfFullScreen(Guid tabViewModelId);
     TabWindow GetMappedTabWindowOfFullScreen(Guid tabViewModelId);
     void ResetWindowsPerformanceWarning();

      /// <summary>
      /// Takes a WPF Point and a percentage, and returns a System.Drawing.Rectangle.
      /// </summary>
      System.Drawing.Rectangle GetPercentageOfScreenRectFromPoint(Point pt, double percent);

      /// <summary>
      /// Shared display support is one save call plus a timer that can be switched on and off.
      /// </summary>
      void SaveSharedDisplayWindow();
      void EnableSharedDisplayTimer();
      void DisableSharedDisplayTimer();

      bool IsShowNormalKeyDown();

      void OpenWorkspace(ISerWorkspace workspace);

      /// <summary>
      /// searchOptions defaults to All, and WorkspacesOnly or TabsOnly narrow the check to one kind
      /// of preset.
      /// </summary>
      bool IsKeyboardShortcutInUse(string keyboardShortcutDisplayString, bool isGlobal, Guid modelId, string modelOwner, KeyboardShortcutSearchOptions searchOptions = KeyboardShortcutSearchOptions.All);

      /// <summary>
      /// Only the request list is required: reloadTabsAfterSave defaults to true and tabBeingSaved
      /// defaults to null.
      /// </summary>
      Task OverwriteTabShortcuts(
         List<OverwritePresetShortcutRequest> overwritePresetShortcutRequests,
         bool reloadTabsAfterSave = true,
         ITabDefinitionModel tabBeingSaved = null);

      Task OverwriteWorkspaceShortcuts(List<OverwritePresetShortcutRequest> overwritePresetShortcutRequests);

		void LoadInvestigationWindowForOnboardCameraStorage(ISerDataSource datasource);
		bool DoNotSaveWorkspaceOnLogoutOrExit { get; set; }
		bool IsFolderViewSelected { get; set; }
		IList<QuickLaunchGroupType> EnabledQuickLaunchButtons { get; set; }
		ObservableCollection<TreeNodeModel> DataSourceTreeViewCollection { get; set; }
		/// <summary>
		/// A read-only dictionary of folder tag state, keyed by string.
		/// </summary>
		IDictionary<string, FolderTagState> SavedFolderTagState { get; }

		ISerTab CreateMonitorWallTab();
		bool IsTabRecentlyActive(TabViewModelBase tabViewModelBase);
		void MonitorWallTabViewModelActivated(MonitorWallTabViewModel monitorWallTabViewModel);
	}

	/// <summary>
	/// Records what started a content launch. UNSET_VALUE is the first member, so it is the enum's
	/// default value of zero.
	/// </summary>
	public enum LaunchContentSourceTriggerType
	{
		UNSET_VALUE,
		MOUSE_DOUBLE_CLICK,
		BUTTON_CLICK,
		PLUGIN,
		DROP_DOWN_LIST,
		LOCAL_MONITOR_SERVICE,
		KEYBOARD_SHORTCUT,
		DRAG_AND_DROP,
		ASSOCIATED_VIDEO,
		SAVED_VIEW_LAUNCHER
	}

   /// <summary>
   /// All is the first member, which makes it the enum default and the default argument of
   /// IsKeyboardShortcutInUse.
   /// </summary>
   public enum KeyboardShortcutSearchOptions
   {
      All,
      WorkspacesOnly,
      TabsOnly
   }

   /// <summary>
   /// Tells personal preset shortcuts apart from global ones.
   /// </summary>
   public enum PresetShortcutType
   {
      PersonalShortcut,
      GlobalShortcut
   }
}
