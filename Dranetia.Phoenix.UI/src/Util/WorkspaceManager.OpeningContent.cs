/*
 * Routes opened content (data sources, data source start infos, bookmarks, plugins and maps) to a
 * free cell, the active tab or a new tab window, and locates tab view models, containers and
 * windows by walking the open TabWindow instances. It also saves plugin cell state, keeps
 * workspace dirty flags so at most one workspace is marked dirty, and checks keyboard shortcut
 * clashes among saved workspaces and tabs. It opens tab definitions into the current or a new
 * window, and writes the current workspace's window definition to a shared file. New windows are
 * never built here directly: they go through OpenNewTabWindow or a NewTabWindowMessage sent on the
 * messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Communication;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.View;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Unity;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        /// <summary>
        /// Method to handle the load data source in next available cell
        /// </summary>
        /// <param name="obj"></param>
        public async Task LoadCellSourceInNextAvailableCell(object obj, LaunchContentSourceTriggerType sourceTrigger, bool forceNewWindow = false)
        {
            // Objects the detector classifies as None are dropped without opening anything, so the
            // later type tests only run for recognised content.
            var objectType = DetectCellContentType(obj);
            if (objectType == CellContentType.None)
            {
                return;
            }

            // Forcing a new window skips the cell lookup; the resulting null cell sends control to
            // the preference-driven branches further down.
            var cell = forceNewWindow
                ? null
                : GetNextAvailableCell();

            // handle a data source
            var dataSource = obj as ISerDataSource;
            // A start info carries only an ID here; the matching data source is fetched from the
            // repository later, and only when a cell is available. The ID is null when obj is not
            // a start info.
            var sourceStartInfo = obj as IDataSourceStartInfo;
            var dataSourceStartInfoId = sourceStartInfo?.ID;

            // Handle a bookmark
            var bookmark = obj as BookmarkModel;

            // Handle a plugin
            var plugin = obj as IPluginStartInfo;

            // Handle a map
            var mapDrawingModel = obj as MapDrawingModel;

            // Three paths follow: a free cell receives the content directly; otherwise the user's
            // double-click preference chooses between a new tiled window and opening in the active
            // tab.
            if (cell != null)
            {
                // This branch runs when obj is a data source, or is a start info whose ID passes
                // HasValue.
                if (dataSource != null || dataSourceStartInfoId.HasValue())
                {
                    if (dataSource == null)
                    {
                        // The ID is resolved to a data source because the checks below compare
                        // dataSource.ID. A null result is logged and the method stops with nothing
                        // opened.
                        dataSource = await _securityManager.Repository.DataSources
                            .GetDataSourceAsync(dataSourceStartInfoId, false);

                        if (dataSource == null)
                        {
                            Log.Warn($"Error locating datasource by id {dataSourceStartInfoId}.");
                            return;
                        }
                    }

                    var tabViewModelBase = GetActiveTabViewModel();

                    // The active tab gets first refusal; a true result means it took the data
                    // source itself, so no cell request is made.
                    if ((tabViewModelBase as TabViewModel)?.HandleDataSource(cell, dataSource) == true)
                    {
                        return;
                    }

                    // In an investigation tab, a maximized cell that already shows this same data
                    // source is left alone rather than reloaded.
                    if (cell is VideoCellViewModelBase videoCell &&
                        tabViewModelBase is InvestigationTabViewModel &&
                        videoCell.IsMaximizedCellActivated &&
                        videoCell.DataSource != null &&
                        videoCell.DataSource.ID == dataSource.ID)
                    {
                        return;
                    }

                    // The start info is preferred over the resolved data source so whatever it
                    // carries reaches the request. RequestClose is started with RunAsync and not
                    // awaited, so this method can return before the cell's content changes.
                    if (sourceStartInfo != null)
                    {
                        _shutdownManager.RequestClose(cell, sourceStartInfo).RunAsync();
                    }
                    else
                    {
                        _shutdownManager.RequestClose(cell, dataSource).RunAsync();
                    }
                }

                else if (bookmark != null)
                {
                    // Handle a bookmark
                    if (cell.OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellDataSourceViaBookmark))
                    {
                        // Reached only when the cell accepts the bookmark action; if the cell
                        // answers false, nothing is opened anywhere. The plugin and map branches
                        // below follow the same rule with their own actions.
                        _shutdownManager.RequestClose(cell, bookmark).RunAsync();
                    }
                }
                else if (plugin != null)
                {
                    // Handle Plugin
                    if (cell.OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningCellPlugin))
                    {
                        _shutdownManager.RequestClose(cell, plugin).RunAsync();
                    }
                }
                else if (mapDrawingModel != null)
                {
                    // Handle Map
                    if (cell.OnPerformingUserPlaybackAction(UserPlaybackAction.AssigningMapToCell))
                        _shutdownManager.RequestClose(cell, mapDrawingModel).RunAsync();
                }
            }
            else if (UserPreferences.SourceDoubleClickOption == SourceDoubleClickOptions.OpenInNewTiledWindow)
            {
                // With no free cell and the new-tiled-window preference, data sources and start
                // infos open in a new one-up tab. Bookmarks, plugins, maps, a missing active tab
                // and a Retrim tab all fall through to CreateNewWindowByStartInfo.
                var tabViewModelBase = GetActiveTabViewModel();

                if (tabViewModelBase != null && !(tabViewModelBase is RetrimTabViewModel) && (dataSource != null || sourceStartInfo != null))
                {
                    // A plain data source is reduced to a start info holding only its ID.
                    IDataSourceStartInfo startInfo = sourceStartInfo ?? new DataSourceStartInfo(dataSource.ID);

                    tabViewModelBase.OpenItemsInNewTab(_layoutManager.OneUpLayout, new List<IDataSourceStartInfo> { startInfo }, true);
                }
                else
                {
                    CreateNewWindowByStartInfo(obj, sourceTrigger);
                }
            }
            else
            {
                var tabViewModelBase = GetActiveTabViewModel();

                // When the active tab is a RetrimTabViewModel, neither this branch nor the
                // null-tab branch below runs, so the content is not opened.
                if (tabViewModelBase != null && !(tabViewModelBase is RetrimTabViewModel))
                {
                    if (dataSource != null)
                    {
                        OpenItemInTab(tabViewModelBase, new DataSourceStartInfo(dataSource.ID));
                    }
                    else if (sourceStartInfo != null)
                    {
                        OpenItemInTab(tabViewModelBase, sourceStartInfo);
                    }
                    else if (bookmark != null)
                    {
                        // Handle a bookmark
                        var seekTime = NodaTime.Instant.FromDateTimeUtc(bookmark.Time);
                        // Instant.FromDateTimeUtc requires a DateTime of kind Utc and throws
                        // ArgumentException otherwise. The play parameters seek to the bookmark's
                        // instant and are stamped with the current clock time.
                        var playParameters = new PlayParameter(1, seekTime, SystemClock.Instance.GetCurrentInstant(), DecoderOperation.PreP, 1);
                        // The bookmark opens as a start info for its data source, with
                        // TimeSpan.Zero and the play parameters built above.
                        OpenItemInTab(tabViewModelBase, new DataSourceStartInfo(bookmark.DataSourceId, TimeSpan.Zero, playParameters));
                    }
                    else if (plugin != null)
                    {
                        tabViewModelBase.OpenPlugin(plugin, true);
                    }
                    else if (mapDrawingModel != null)
                    {
                        tabViewModelBase.OpenMap(mapDrawingModel, true, true);
                    }
                }
                else if (tabViewModelBase == null)
                {
                    CreateNewWindowByStartInfo(obj, sourceTrigger);
                }
            }
        }

        /// <summary>
        /// Wraps a single start info in a one-item list for OpenItems.
        /// </summary>
        private void OpenItemInTab(TabViewModelBase tabViewModel, IDataSourceStartInfo dataSourceStartInfo)
        {
            tabViewModel.OpenItems(new List<IDataSourceStartInfo> { dataSourceStartInfo }, true);
        }

        /// <summary>
        /// Sends a NewTabWindowMessage so a message handler builds the window. The type tests run
        /// in order, so an object that is both an ISerDataSource and a start info is sent as a data
        /// source reduced to its ID. An object matching none of the types sends nothing.
        /// </summary>
        private void CreateNewWindowByStartInfo(object startInfo, LaunchContentSourceTriggerType sourceTrigger)
        {
            if (startInfo is ISerDataSource dataSource)
            {
                _messenger.Send(new NewTabWindowMessage(dataSources: new List<IDataSourceStartInfo> { new DataSourceStartInfo(dataSource.ID) }, sourceTrigger: sourceTrigger));
            }
            else if (startInfo is IDataSourceStartInfo sourceStartInfo)
            {
                _messenger.Send(new NewTabWindowMessage(dataSources: new List<IDataSourceStartInfo> { sourceStartInfo }, sourceTrigger: sourceTrigger));
            }
            else if (startInfo is BookmarkModel bookmark)
            {
                _messenger.Send(new NewTabWindowMessage(bookmark: bookmark, sourceTrigger: sourceTrigger));
            }
            else if (startInfo is IPluginStartInfo pluginStartInfo)
            {
                // Handle plugin
                _messenger.Send(new NewTabWindowMessage(plugin: pluginStartInfo, sourceTrigger: sourceTrigger));
            }
            else if (startInfo is MapDrawingModel mapDrawingModel)
            {
                // Handle map
                _messenger.Send(new NewTabWindowMessage(map: mapDrawingModel, sourceTrigger: sourceTrigger));
            }
        }

        /// <summary>
        /// Builds a four-up investigation tab in which the first three cells show the same data
        /// source, each from a different storage source: All, Archiver, then Camera. The fourth
        /// cell is left as CreateInvestigationTab made it. A null data source does nothing.
        /// </summary>
        public void LoadInvestigationWindowForOnboardCameraStorage(ISerDataSource datasource)
        {
            if (datasource != null)
            {
                var layout = _layoutManager.FourUpLayout;

                var tab = CreateInvestigationTab(layout);

                // Indexes 0 to 2 assume the four-up layout produced at least three cells.
                for (int i = 0; i < 3; i++)
                {
                    var cell = tab.Cells[i];
                    cell.ContentType = CellContentType.DataSource;
                    cell.DataSourceID = datasource.ID;
                }
                tab.Cells[0].DataStorageSource = StorageSource.All;
                tab.Cells[1].DataStorageSource = StorageSource.Archiver;
                tab.Cells[2].DataStorageSource = StorageSource.Camera;

                var button = LaunchContentSourceTriggerType.BUTTON_CLICK;

                // With an active tab, the new tab is wrapped in a TabDefinitionModel and opened
                // through OpenTab, which targets the active tab's window. Without one, a new tab
                // window is created holding only this tab.
                if (GetActiveTabViewModel() != null)
                {
                    var tabDefinition = new TabDefinitionModel(
                        tab,
                        layout,
                        CurrentUser,
                        _securityManager,
                        this,
                        _keyboardShortcutManager,
                        _loginManager);

                    OpenTab(
                        tabDefinition,
                        button);
                    return;
                }

                var tabList = new List<ISerTab> { tab };
                OpenNewTabWindow(tabList, null, true, button);
            }
        }

        /// <summary>
        /// Method to get tab based on the id of the full screen cell
        /// </summary>
        /// <param name="fullScreenCellId"></param>
        /// <returns></returns>
        public TabViewModelBase GetMappedTabViewModelOfFullScreenCell(Guid fullScreenCellId)
        {
            // Windows are searched in GetSortedWindows order over a list copy of the result, and
            // the first tab containing the cell wins. Null means no open tab holds that cell.
            var windows = _globalWindowManager.GetSortedWindows();

            foreach (var window in windows.ToList())
            {
                // The exact-type comparison skips windows whose type derives from TabWindow.
                if (window.GetType() == typeof(TabWindow))
                {
                    // The hard casts throw InvalidCastException if the window content or its
                    // DataContext has another type. Only TabViewModel tabs are searched; other tab
                    // view models are skipped by OfType.
                    var tabContainerViewModel = (TabContainerViewModel)((ISeViewBase)((TabWindow)window).DockableWindowContent.Content).DataContext;

                    var tabViewModels = tabContainerViewModel.TabViewModels.OfType<TabViewModel>();
                    foreach (var tabViewModel in tabViewModels)
                    {
                        foreach (var cellViewModel in tabViewModel.CellViewModels)
                        {
                            // Cells are matched by CellInfo.Id, not by the cell view model's own
                            // identity.
                            if (cellViewModel.CellInfo.Id == fullScreenCellId) // Found the mapped full screen cell, return it's parent window
                            {
                                return tabViewModel;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Method to get the tab container based on the id of the tab view model
        /// </summary>
        /// <param name="tabViewModelId"></param>
        /// <returns></returns>
        public TabContainerViewModelBase GetMappedTabContainerViewModelOfFullScreen(Guid tabViewModelId)
        {
            // Uses the same window walk as above but matches tabs by TabViewModelId and returns
            // the container that holds the tab. Null is returned when no container holds it.
            var windows = _globalWindowManager.GetSortedWindows();

            foreach (var window in windows.ToList())
            {
                if (window.GetType() == typeof(TabWindow))
                {
                    // This cast targets the base container type, while
                    // GetMappedTabWindowOfFullScreen casts to the derived TabContainerViewModel.
                    var tabContainerViewModel = (TabContainerViewModelBase)((ISeViewBase)((TabWindow)window).DockableWindowContent.Content).DataContext;

                    var tabViewModels = tabContainerViewModel.TabViewModels;
                    foreach (var tabViewModel in tabViewModels)
                    {
                        if (tabViewModel.TabViewModelId == tabViewModelId)
                        {
                            return tabContainerViewModel;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search by TabViewModelId, returning the hosting TabWindow instead of its container;
        /// null when nothing matches.
        /// </summary>
        public TabWindow GetMappedTabWindowOfFullScreen(Guid tabViewModelId)
        {
            var windows = _globalWindowManager.GetSortedWindows();

            foreach (var window in windows.ToList())
            {
                if (window.GetType() == typeof(TabWindow))
                {
                    var tabWindow = (TabWindow)window;
                    var tabContainerViewModel = (TabContainerViewModel)((ISeViewBase)tabWindow.DockableWindowContent.Content).DataContext;

                    var tabViewModels = tabContainerViewModel.TabViewModels;
                    foreach (var tabViewModel in tabViewModels)
                    {
                        if (tabViewModel.TabViewModelId == tabViewModelId)
                        {
                            return tabWindow;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resolved from the Unity container on first access and cached in _primeDockManager for
        /// later calls.
        /// </summary>
        private IPrimeDockManager PrimeDockManager => _primeDockManager ??= _container.Resolve<IPrimeDockManager>();

        public bool IsFolderViewSelected
        {
            get
            {
                // The getter reports false whenever _serClientDataObject is null, even if
                // _serClientDataObjectOriginal holds a value. The setter writes straight to
                // _serClientDataObjectOriginal.
                if (_serClientDataObject == null)
                {
                    return false;
                }

                return _serClientDataObjectOriginal?.IsFolderViewSelected ?? false;
            }
            set
            {
                _serClientDataObjectOriginal.IsFolderViewSelected = value;
            }
        }

        /// <summary>
        /// Holding Alt counts as "show normal"; OpenTab passes the negation as its holdControl
        /// argument.
        /// </summary>
        public bool IsShowNormalKeyDown()
        {
            return KeysDown.IsAltKeyHeldDown();
        }

        private async Task GetStateForPlugins()
        {
            // Collects every ICanShutdown cell across all TabViewModel tabs of every open
            // TabWindow, reading each DataContext through DispatchIfNeeded. Windows without a
            // TabCVM are skipped.
            var plugins = _globalWindowManager.GetOpenedWindows<TabWindow>()
                .Select(window => window.DispatchIfNeeded(() => window.DataContext))
                .OfType<TabWindowViewModel>()
                .Where(wsvms => wsvms.TabCVM != null)
                .SelectMany(wsvms => wsvms.TabCVM.TabViewModels.OfType<TabViewModel>().SelectMany(cvms => cvms.CellViewModels.OfType<ICanShutdown>()))
                .ToList();

            if (plugins.Count > 0)
            {
                // All saves run concurrently. If any SaveState task faults, awaiting WhenAll
                // rethrows once every task has finished.
                await Task.WhenAll(plugins.Select(x => x.SaveState()).ToArray());
            }
        }

        private async Task GetStateForPluginsInTab(TabViewModel tabViewModel)
        {
            // Same concurrent save, limited to the cells of one tab.
            var plugins = tabViewModel.CellViewModels.OfType<ICanShutdown>().ToList();

            if (plugins.Count > 0)
            {
                await Task.WhenAll(plugins.Select(x => x.SaveState()).ToArray());
            }
        }

        /// <summary>
        /// Receive message from a tab VM when the users moves a cell and marks the active workspace as dirty.
        /// </summary>
        /// <param name="obj"></param>
        [Handler]
        private void ReceiveActiveWorkspaceIsDirtyMessage(ActiveWorkspaceIsDirtyMessage obj)
        {
            // Cell moves made while a workspace is loading, or when there is no active workspace,
            // do not mark anything dirty.
            if (ActiveWorkspace == null || IsWorkspaceLoading)
            {
                return;
            }

            // An explicitly saved active workspace becomes the dirty one. Otherwise the dirty flag
            // goes to the explicitly saved workspace flagged LastLoaded, and nothing changes if
            // there is none.
            if (ActiveWorkspace.IsExplicitlySaved)
            {
                ResetDirtyWorkspaceDefinition(ActiveWorkspace.Id);
            }
            else
            {
                // FirstOrDefault takes the first match, so if several workspaces are flagged
                // LastLoaded, only the earliest in the collection is used.
                var lastLoadedExplicitWorkspaceDefinition =
                    _workspacesThreadSafe.FirstOrDefault(
                        t =>
                            t.IsExplicitlySaved && t.LastLoaded);

                if (lastLoadedExplicitWorkspaceDefinition != null)
                {
                    ResetDirtyWorkspaceDefinition(lastLoadedExplicitWorkspaceDefinition.Id);
                }
            }
        }

        /// <summary>
        /// Mark only dirty Tab Definition in the workspace.
        /// </summary>
        /// <param name="dirtyWorkspaceId">Id for the Tab Definition</param>
        private void ResetDirtyWorkspaceDefinition(Guid dirtyWorkspaceId)
        {
            // Afterwards exactly one workspace is dirty, the one with the matching ID, and all
            // others are cleared. An ID that matches nothing clears every flag, and the message
            // below is still sent.
            _workspacesThreadSafe.ForEach(w =>
            {
                if (w.Id == dirtyWorkspaceId)
                {
                    w.IsDirty = true;
                }
                else
                {
                    w.IsDirty = false;
                }
            });

            // The message names the IsDirty property so listeners know which value changed.
            _messenger.Send(new WorkspaceDefinitionChangedMessage("IsDirty"));
        }

        private void ResetActiveWorkspaceDefinition(ISerWorkspace activeWorkspace)
        {
            // The change message is sent only when activeWorkspace is null or explicitly saved; an
            // unsaved active workspace returns without notifying.
            if (activeWorkspace != null && !activeWorkspace.IsExplicitlySaved)
            {
                return;
            }

            _messenger.Send(new WorkspaceDefinitionChangedMessage(null));
        }

        /// <summary>
        /// Returns true when another workspace or tab, one whose ID differs from modelId, already
        /// uses the same shortcut string in the same scope. Global items are compared with global
        /// items, and personal items only with those of the same owner. For example, with isGlobal
        /// false and owner "A", a personal tab of owner "A" using the shortcut returns true, while
        /// a global tab using it is not counted.
        /// </summary>
        public bool IsKeyboardShortcutInUse(string keyboardShortcutDisplayString, bool isGlobal, Guid modelId, string modelOwner, KeyboardShortcutSearchOptions searchOptions = KeyboardShortcutSearchOptions.All)
        {
            // Workspaces are checked before tabs, and searchOptions limits the search to one kind
            // or both. Shortcut and owner comparisons are ordinal and case-sensitive string
            // equality.
            if (searchOptions == KeyboardShortcutSearchOptions.All || searchOptions == KeyboardShortcutSearchOptions.WorkspacesOnly)
            {
                var workspaceResults = 0;
                if (isGlobal)
                {
                    workspaceResults = _workspacesThreadSafe.CountWhere(
                        w =>
                        w.KeyboardShortcut == keyboardShortcutDisplayString &&
                        w.SaveAsGlobalWorkspace &&
                        w.Id != modelId);
                }
                else
                {
                    workspaceResults = _workspacesThreadSafe.CountWhere(
                        w =>
                        (w.KeyboardShortcut == keyboardShortcutDisplayString) &&
                        !w.SaveAsGlobalWorkspace &&
                        !string.IsNullOrEmpty(w.Owner) &&
                        w.Owner.Equals(modelOwner) &&
                        w.Id != modelId);
                }

                if (workspaceResults > 0)
                {
                    return true;
                }
            }

            // Tabs are matched by TabID and SaveAsGlobalTab, following the same scope rules as the
            // workspaces above.
            if (searchOptions == KeyboardShortcutSearchOptions.All || searchOptions == KeyboardShortcutSearchOptions.TabsOnly)
            {
                var tabResults = 0;
                if (isGlobal)
                {
                    tabResults = _tabsThreadSafe.CountWhere(
                        t =>
                        t.KeyboardShortcut == keyboardShortcutDisplayString &&
                        t.SaveAsGlobalTab &&
                        t.TabID != modelId);
                }
                else
                {
                    tabResults = _tabsThreadSafe.CountWhere(
                        t =>
                        (t.KeyboardShortcut == keyboardShortcutDisplayString) &&
                        !t.SaveAsGlobalTab &&
                        !string.IsNullOrEmpty(t.Owner) &&
                        t.Owner.Equals(modelOwner) &&
                        t.TabID != modelId);
                }

                if (tabResults > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Main method to open display layout and its cells on single tab
        /// </summary>
        /// <param name="tabDefinitionModel"></param>
        /// <param name="sourceTrigger"></param>
        public bool OpenTab(ITabDefinitionModel tabDefinitionModel, LaunchContentSourceTriggerType sourceTrigger, TabWindow tabWindow = null, bool forceNewWindow = false, Rect? newWindowPlacement = null)
        {
            // With no window given and no forced new window, the target is found from the active
            // tab: first its tab's window, then GetWindow on that result. Both steps may yield
            // null, which falls through to creating a new window.
            if (tabWindow == null && !forceNewWindow)
            {
                var currentTabViewModel = GetActiveTabViewModel();
                if (currentTabViewModel != null)
                {
                    var currentWindow = GetWindow(currentTabViewModel.TabDefinition.Tab);
                    if (currentWindow != null)
                    {
                        tabWindow = GetWindow(currentWindow);
                    }
                }
            }

            if (forceNewWindow || tabWindow == null)
            {
                // A clone of the definition's tab is opened instead of the tab object itself. The
                // cast throws InvalidCastException if the tab does not implement ICloneable.
                var tab = (ISerTab)((ICloneable)tabDefinitionModel.Tab).Clone();

                // Create a new window if no current tab window is available
                var holdControl = !IsShowNormalKeyDown();
                // Passes holdControl as false while Alt is held. This path always returns true.
                OpenNewTabWindow(tab, newWindowPlacement, holdControl, sourceTrigger);

                return true;
            }
            else
            {
                // Returns false when the window's content is not a TabContainerViewBase, its
                // DataContext is not a container view model, or the container's OpenTab declines
                // the definition.
                var currentTabContainer = tabWindow.DockableWindowContent.Content as TabContainerViewBase;
                if (currentTabContainer != null)
                {
                    var currentTabViewModel = currentTabContainer.DataContext as TabContainerViewModelBase;
                    if (currentTabViewModel != null && currentTabViewModel.OpenTab(tabDefinitionModel))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void SaveSharedDisplayWindow()
        {
            // The outer handler covers failures while building the window definition, and the
            // inner one covers serialization and file writing. Both only log at debug level, so
            // callers never see an exception or learn that the save failed.
            try
            {
                ISerWorkspace window = GetWindowsDefinitionOfCurrentWorkspace();

                // Serialize and save to the local common application data folder
                try
                {
                    // Json.NET serializes the definition, which is written to
                    // SHARED_DISPLAY_DATA_FILE in the common application data folder.
                    var jsonWindow = JsonConvert.SerializeObject(window);
                    DataFileHelper.WriteDataToFile(jsonWindow, CommonDirectories.CommonAppDataFolder.IncludeTrailingBackslash() + SHARED_DISPLAY_DATA_FILE);
                }
                catch (Exception ex)
                {
                    Log.DebugException("Failed to save shared display data object locally.", ex);
                }
            }
            catch (Exception ex)
            {
                // Failures while building the window definition are logged without a message and
                // then swallowed.
                Log.DebugException(ex);
            }
        }
    }
}
