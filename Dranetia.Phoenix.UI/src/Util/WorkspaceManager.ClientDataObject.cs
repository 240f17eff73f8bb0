/*
 * Keeps the user's client data object and workspace layout in step with the live UI. Shortcut
 * conflicts are resolved by clearing the shortcut on the matching workspace, saving it through
 * UpdateWorkspace, and then reloading every data object while keeping the expander preferences and
 * list filters. Saving copies the filters and the expanded/collapsed state of the source tree into
 * _serClientDataObjectOriginal before SaveAsync. GetWindowsDefinitionOfCurrentWorkspace walks the
 * open windows in sorted order and builds a new ISerWorkspace from their bounds, tabs and playback
 * state. The message handlers keep ActiveWorkspace and _activeTabViewModel current as windows and
 * tabs open and close, and logoff resets all of this shared state.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.Workspace;
using Dranetia.Phoenix.UI.View;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using EnumExtensions = Dranetia.Serenity.Resources.Custom.EnumExtensions;
using WindowState = System.Windows.WindowState;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        /// <summary>
        /// Clears the given shortcuts from the matching workspaces and reloads the data objects.
        /// </summary>
        /// <param name="overwritePresetShortcutRequests"></param>
        public async Task OverwriteWorkspaceShortcuts(List<OverwritePresetShortcutRequest> overwritePresetShortcutRequests)
        {
            // An empty request list returns at once, so no update runs and no reload of the data
            // objects is triggered.
            if (!overwritePresetShortcutRequests.Any())
            {
                return;
            }

            foreach (var overwritePresetShortcutRequest in overwritePresetShortcutRequests)
            {
                WorkspaceDefinitionModel workspace = null;

                // A personal shortcut only matches a non-global workspace whose Owner is set and
                // equals the request's owner. A global shortcut matches any global workspace with
                // that shortcut, whoever owns it. FirstOrDefault clears the shortcut on the first
                // match only.
                if (overwritePresetShortcutRequest.Type == PresetShortcutType.PersonalShortcut)
                {
                    workspace = _workspacesThreadSafe.FirstOrDefault(t =>
                    t.KeyboardShortcut == overwritePresetShortcutRequest.Shortcut &&
                        !t.SaveAsGlobalWorkspace &&
                        !string.IsNullOrEmpty(t.Owner) &&
                        t.Owner.Equals(overwritePresetShortcutRequest.Owner));
                }
                else if (overwritePresetShortcutRequest.Type == PresetShortcutType.GlobalShortcut)
                {
                    workspace = _workspacesThreadSafe.FirstOrDefault(t =>
                    t.KeyboardShortcut == overwritePresetShortcutRequest.Shortcut && t.SaveAsGlobalWorkspace);
                }

                if (workspace != null)
                {
                    // The shortcut is cleared on the in-memory model before the save, so it stays
                    // cleared locally even when UpdateWorkspace throws or returns false.
                    workspace.KeyboardShortcut = null;
                    var result = false;
                    try
                    {
                        result = await UpdateWorkspace(workspace.SerWorkspace);
                    }
                    catch (Exception ex)
                    {
                        // A failed update is only logged and result stays false, so no modified
                        // event is pushed and the loop goes on to the next request.
                        Log.DebugException("Error updating workspace", ex);
                    }

                    // Only global workspaces push the client/workspace_modified event. Personal
                    // workspace changes are saved without notifying other clients.
                    if (result && workspace.SaveAsGlobalWorkspace)
                    {
                        PushClientWorkspaceEvents(workspace.Name, "client/workspace_modified");
                    }
                }
            }

            // The reload runs after all requests, including when none of them matched a workspace.
            await ReloadAllDataObjects();
        }

        public async Task SaveClientDataObject()
        {
            // The parameterless overload always announces the save with a
            // WorkspaceManagerSavingDataObjectMessage.
            await SaveClientDataObject(true);
        }

        public async Task SaveClientDataObject(bool sendSavingMessage)
        {
            // Nothing can be saved before a client data object has been loaded, or after logoff
            // has cleared it.
            if (_serClientDataObjectOriginal is null)
            {
                return;
            }

            if (sendSavingMessage)
            {
                _messenger.Send(new WorkspaceManagerSavingDataObjectMessage());
            }

            // Plugin state is gathered before the data object is written, so SaveAsync persists
            // the current plugin state.
            await GetStateForPlugins();

            // A filter whose text is null or still shows the placeholder hint is saved as empty
            // text, so the hint is never restored as a real filter. Text the user typed is kept as
            // it is.
            if (TabListFilter.FilterText == null || TabListFilter.FilterText.Equals(PhoenixStrings.TabNameFilterHint))
            {
                TabListFilter.FilterText = string.Empty;
            }

            if (WorkspaceListFilter.FilterText == null || WorkspaceListFilter.FilterText.Equals(PhoenixStrings.WorkspaceNameFilterHint))
            {
                WorkspaceListFilter.FilterText = string.Empty;
            }

            if (AddNewTabListFilter.FilterText == null || AddNewTabListFilter.FilterText.Equals(PhoenixStrings.TabNameFilterHint))
            {
                AddNewTabListFilter.FilterText = string.Empty;
            }

            _serClientDataObjectOriginal.TabListFilter = TabListFilter;
            _serClientDataObjectOriginal.WorkspaceListFilter = WorkspaceListFilter;
            _serClientDataObjectOriginal.AddNewTabListFilter = AddNewTabListFilter;

            // The tree state is rebuilt only when the source tree has nodes. Otherwise the
            // SourceTreeState already on the data object is left as it was.
            if (DataSourceTreeViewCollection?.Count > 0)
            {
                IDictionary<string, FolderTagState> sourceTreeState = new Dictionary<string, FolderTagState>();
                BuildTreeNodeState(sourceTreeState);
                _serClientDataObjectOriginal.SourceTreeState = sourceTreeState;
            }

            await _serClientDataObjectOriginal.SaveAsync();
        }

        /// <summary>
        /// Fills the dictionary with the expanded state of every expandable node, starting from
        /// each root node of DataSourceTreeViewCollection. A null dictionary does nothing.
        /// </summary>
        private void BuildTreeNodeState(IDictionary<string, FolderTagState> dictionary)
        {
            if (dictionary != null)
            {
                foreach (var node in DataSourceTreeViewCollection)
                {
                    BuildTreeNodeState(dictionary, node);
                }
            }
        }

        /// <summary>
        /// Records an expandable node under its GetTreeNodeStateKey key and recurses into its
        /// children. Children of a node that is not expandable are never visited. Dictionary.Add
        /// throws if two nodes produce the same key. For example, an expanded root with one
        /// collapsed expandable child and one leaf yields two entries, Expanded and Collapsed.
        /// </summary>
        private void BuildTreeNodeState(IDictionary<string, FolderTagState> dictionary, TreeNodeModel searchTreeNode)
        {
            if (searchTreeNode.IsExpandable)
            {
                dictionary.Add(
                    SourceTreeViewBuilder.GetTreeNodeStateKey(searchTreeNode),
                    searchTreeNode.IsExpanded ? FolderTagState.Expanded : FolderTagState.Collapsed);
                foreach (var node in searchTreeNode.Children)
                {
                    BuildTreeNodeState(dictionary, node);
                }
            }
        }

        private async Task ReloadAllDataObjects()
        {
            // Without a loaded data object there is nothing to reload, and PopulateUserData is not
            // called.
            if (_serClientDataObjectOriginal is null)
            {
                return;
            }

            // The four expander flags and two list filters are captured before the reload so the
            // user's current UI state survives PopulateUserData, which would otherwise replace
            // them with the stored values.
            var isWatchedExpanded = _serClientDataObjectOriginal.UserPreferences.IsWatchedExpanded;
            var isTagsExpanded = _serClientDataObjectOriginal.UserPreferences.IsTagsExpanded;
            var isDetailsExpanded = _serClientDataObjectOriginal.UserPreferences.IsDetailsExpanded;
            var isLinkedDataSourcesExpanded = _serClientDataObjectOriginal.UserPreferences.IsLinkedDataSourcesExpanded;
            var tabListFilter = TabListFilter;
            var workspaceListFilter = WorkspaceListFilter;

            //Reload everything
            await PopulateUserData();

            // The object is checked again because PopulateUserData runs in between. Each flag is
            // assigned only when the reloaded value differs from the captured one.
            if (_serClientDataObjectOriginal != null)
            {
                if (_serClientDataObjectOriginal.UserPreferences.IsWatchedExpanded != isWatchedExpanded)
                {
                    _serClientDataObjectOriginal.UserPreferences.IsWatchedExpanded = isWatchedExpanded;
                }

                if (_serClientDataObjectOriginal.UserPreferences.IsTagsExpanded != isTagsExpanded)
                {
                    _serClientDataObjectOriginal.UserPreferences.IsTagsExpanded = isTagsExpanded;
                }

                if (_serClientDataObjectOriginal.UserPreferences.IsDetailsExpanded != isDetailsExpanded)
                {
                    _serClientDataObjectOriginal.UserPreferences.IsDetailsExpanded = isDetailsExpanded;
                }

                if (_serClientDataObjectOriginal.UserPreferences.IsLinkedDataSourcesExpanded != isLinkedDataSourcesExpanded)
                {
                    _serClientDataObjectOriginal.UserPreferences.IsLinkedDataSourcesExpanded = isLinkedDataSourcesExpanded;
                }
            }

            // The filters are restored whether or not the data object is still set, and the
            // reloaded message is sent afterwards.
            TabListFilter = tabListFilter;
            WorkspaceListFilter = workspaceListFilter;
            SendWorkspaceManagerReLoadedMessage(true);
        }

        private void UserLogoffMessageReceived(UserLogoffMessage msg)
        {
            // A fresh TaskCompletionSource makes code that waits for the data object wait for the
            // next login instead of seeing the completed task from this session.
            _onSerClientDataObjectOriginalSet = new TaskCompletionSource<bool>();
            // Loads of tabs and workspaces that are still running are cancelled before the
            // collections they fill are cleared.
            _tabsLoadingTokenSource.Cancel();
            _workspacesLoadingTokenSource.Cancel();
            _serClientDataObject = null;
            _serClientDataObjectOriginal = null;
            _tabsThreadSafe.Clear();
            _workspacesThreadSafe.Clear();
            ActiveWorkspace = null;
            OriginalWorkspaces?.Clear();
            _serUser = null;
            _heartbeat.Stop();

            // The predefined layouts are cleared through the dispatcher, while the other state is
            // reset on the calling thread.
            _dispatcher.Dispatch(() =>
            {
                _predefinedLayoutDefinitions.Clear();
            });
        }

        /// <summary>
        /// On hotkey conflict remove shortcut from global and client workspaces
        /// </summary>
        /// <param name="keyboardShortcutDisplayString"></param>
        /// <param name="isGlobal"></param>
        /// <param name="owner"></param>
        private void RemoveKeyboardShortcut(string keyboardShortcutDisplayString, bool isGlobal, string owner)
        {
            // An empty shortcut string means there is no conflict to resolve.
            if (string.IsNullOrEmpty(keyboardShortcutDisplayString))
            {
                return;
            }

            var overwritePresetShortcutRequest = new OverwritePresetShortcutRequest
            {
                Shortcut = keyboardShortcutDisplayString,
                Type =  isGlobal ? PresetShortcutType.GlobalShortcut : PresetShortcutType.PersonalShortcut,
                Owner = owner
            };
            var overwritePresetShortcutRequests = new List<OverwritePresetShortcutRequest>();

            overwritePresetShortcutRequests.Add(overwritePresetShortcutRequest);
            // Both passes are started with RunAsync and not awaited, so this method returns before
            // workspaces and tabs are updated and reloaded.
            OverwriteWorkspaceShortcuts(overwritePresetShortcutRequests).RunAsync();
            OverwriteTabShortcuts(overwritePresetShortcutRequests, true).RunAsync();
        }

        /// <summary>
        /// Builds a new workspace snapshot instead of changing ActiveWorkspace. Each TabWindow
        /// becomes an ISerWindow with its bounds, tabs and playback state. A floating PrimeWindow
        /// fills in PrimeWindow. Windows of other types are skipped, and so are tab windows without
        /// a container, view model or active window.
        /// </summary>
        private ISerWorkspace GetWindowsDefinitionOfCurrentWorkspace()
        {
            ISerWorkspace ser_Workspace = CreateWorkspace();
            ser_Workspace.PrimeWindow = _serClientDataObject?.NewWindow();
            ser_Workspace.Windows = new List<ISerWindow>();

            // it is necessary to sorted the open windows because their z-index does not match what's shown in the container in production
            var sortedWindows = _globalWindowManager.GetSortedWindows();
            // The sorted windows are materialized as an IList once so IndexOf can give each window
            // its z-index. For example, a window third in the sorted order gets ZIndex 2. Windows
            // of other types still take up positions in this numbering.
            var openWindows = sortedWindows as IList<Window> ?? sortedWindows.ToList();
            foreach (var window in openWindows)
            {
                // This is an exact type check, so a subclass of TabWindow is not treated as a tab
                // window.
                if (window.GetType() == typeof(TabWindow))
                {
                    var tabWindow = window as TabWindow;

                    var tabContainer = tabWindow.DockableWindowContent.Content as ISeViewBase;

                    if (tabContainer == null)
                    {
                        Log.Debug("null tabContainer");
                        continue;
                    }

                    if (!(tabContainer.DataContext is TabContainerViewModelBase tabContainerViewModel))
                    {
                        Log.Debug("null tabContainerViewModel");
                        continue;
                    }

                    ISerWindow convertedTabWindow = tabContainerViewModel.ActiveWindow;

                    if (convertedTabWindow is null)
                    {
                        Log.Debug("null activeWindow");
                        continue;
                    }

                    // A new ISerWindow is filled in rather than reusing the view model's
                    // ActiveWindow, which only supplies Id and SelectedTabIndex.
                    ISerWindow window_Window = _serClientDataObject.NewWindow();
                    window_Window.Id = convertedTabWindow.Id;
                    window_Window.WindowState = tabWindow.WindowState.ToDranetiaWindowState();

                    // A maximized or minimized window saves its RestoreBounds position, so
                    // restoring the workspace returns it to its normal location. Height and Width
                    // always come from the current actual size.
                    if (tabWindow.WindowState == WindowState.Normal)
                    {
                        window_Window.Top = tabWindow.Top;
                        window_Window.Left = tabWindow.Left;
                    }
                    else
                    {
                        window_Window.Top = tabWindow.RestoreBounds.Top;
                        window_Window.Left = tabWindow.RestoreBounds.Left;
                    }

                    window_Window.ZIndex = openWindows.IndexOf(window);

                    window_Window.Height = tabWindow.ActualHeight;
                    window_Window.Width = tabWindow.ActualWidth;

                    window_Window.SelectedTabIndex = convertedTabWindow.SelectedTabIndex;
                    window_Window.IsFullScreenTabMode = tabWindow.IsFullScreenTabMode;

                    // Each tab is flushed into its serializable Tab and added to the window in the
                    // container's tab order.
                    foreach (var tabViewModelBase in tabContainerViewModel.TabViewModels)
                    {
                        var tabViewModel = tabViewModelBase as TabViewModel;
                        //For normal tabs, we need to serialize the current multicast state.
                        if (tabViewModel != null)
                        {
                            //In sync playback mode, the server keeps track of the current position, so
                            //there is no need to tell the cells to do that individually.
                            if (tabViewModel.CurrentSyncPlaybackManager != null
                                && tabViewModel.CurrentSyncPlaybackManager.IsSyncModeEnabled)
                            {
                                // A single sync state is fetched once and copied to the tab and to
                                // every video cell that belongs to the sync group. Cells outside
                                // the group keep their own state.
                                ISerPlaybackState syncPlaybackState = tabViewModel.CurrentSyncPlaybackManager.GetPlaybackState();

                                //Store the state individually in each tab and each cell
                                tabViewModel.TabDefinition.Tab.SyncPlaybackState = syncPlaybackState;

                                foreach (var videoCellViewModel in tabViewModel.CellViewModels
                                    .OfType<VideoCellViewModelBase>()
                                    .Where(t => t.TucsonController != null && t.TucsonController.IsPartOfSyncPlaybackGroup))
                                {
                                    videoCellViewModel.CellInfo.SyncPlaybackState = syncPlaybackState;
                                }
                            }

                            // Every video cell with a PlaybackManager also stores its own playback
                            // state, including cells in sync mode, and every video cell backs up
                            // its PTZ state.
                            foreach (var videoCellViewModel in tabViewModel.CellViewModels.OfType<VideoCellViewModelBase>())
                            {
                                if (videoCellViewModel.PlaybackManager != null)
                                {
                                    // Persist per-cell playback state so VTOC and post bookmark can be restored per tab for tabs with mixed playback states
                                    ISerPlaybackState playbackState = videoCellViewModel.PlaybackManager.GetPlaybackState();
                                    videoCellViewModel.CellInfo.SinglePlaybackState = playbackState;
                                }

                                videoCellViewModel.BackupPtzState();
                            }
                        }

                        //This does some serialization prep for the tab definition
                        //We need to "flush" the tabs to the Tab objects.
                        tabViewModelBase.TabDefinition.PrepareForSerialization(tabViewModel);

                        // The Tab is read only after PrepareForSerialization. For tabs that are
                        // not TabViewModel, the call receives a null view model because the
                        // as-cast fails.
                        var serTab = tabViewModelBase.TabDefinition.Tab;

                        //If the tab is the monitor wall tab, set the selected monitor wall id
                        var monitorWallTabViewModel = tabViewModelBase as MonitorWallTabViewModel;
                        // Tabs that are not monitor wall tabs, or that have no selected wall, get
                        // a null SelectedMonitorWallId.
                        serTab.SelectedMonitorWallId = monitorWallTabViewModel?.SelectedMonitorWall?.MultiSystemUniqueId;

                        window_Window.Tabs.Add(serTab);
                    }

                    // When Prime is docked in this tab window, the Prime window takes the tab
                    // window's z-index and dock position, and the tab window records the same
                    // position. A docked tab window is expected at z-index 0, so any other value
                    // is only logged.
                    if (PrimeDockManager.IsPrimeHere(window as ICanDockPrime))
                    {
                        if (window_Window.ZIndex != 0)
                        {
                            Log.DebugFormat1("Z-Index Issue : Z-Index should be 0 for docked tab window. Z-Index is {0}", window_Window.ZIndex);
                        }
                        ser_Workspace.PrimeWindow.ZIndex = window_Window.ZIndex;
                        PrimeDockPosition tabWindowDockPosition = ((TabWindowViewModel)tabWindow.DataContext).PrimeDockPosition;
                        ser_Workspace.PrimeWindow.DockPosition = tabWindowDockPosition;
                        window_Window.DockPosition = tabWindowDockPosition;
                    }

                    ser_Workspace.Windows.Add(window_Window);

                    // Each non-minimized window with a tab that has a selected cell overwrites
                    // ActiveWindowId, so the last such window in sorted order becomes the active
                    // one.
                    if (tabWindow.WindowState != WindowState.Minimized &&
                        tabContainerViewModel != null &&
                        tabContainerViewModel.TabViewModels != null)
                    {
                        foreach (var tabVm in tabContainerViewModel.TabViewModels)
                        {
                            if (tabVm.HasSelectedCell)
                            {
                                ser_Workspace.ActiveWindowId = window_Window.Id;
                                break;
                            }
                        }
                    }
                }
                else if (window.GetType() == typeof(PrimeWindow))
                {
                    Window primeFloatingWindow = window;
                    ser_Workspace.PrimeWindow.WindowState = primeFloatingWindow.WindowState.ToDranetiaWindowState();
                    ser_Workspace.PrimeWindow.Height = primeFloatingWindow.ActualHeight;
                    ser_Workspace.PrimeWindow.Width = primeFloatingWindow.ActualWidth;
                    ser_Workspace.PrimeWindow.Top = primeFloatingWindow.Top;
                    ser_Workspace.PrimeWindow.Left = primeFloatingWindow.Left;
                    //set zindex for PrimeWindow, use the relative z index for serilization
                    ser_Workspace.PrimeWindow.ZIndex = openWindows.IndexOf(window);
                    // The floating Prime window always saves tab index 0.
                    ser_Workspace.PrimeWindow.SelectedTabIndex = 0;
                }
            }

            return ser_Workspace;
        }

        /// <summary>
        /// Each tab is saved on its own, and an exception for one tab is logged or reported without
        /// stopping the others. After the loop, the tab list is reloaded and a TabSavedMessage is
        /// sent, whatever the individual results were.
        /// </summary>
        public async Task SaveTabsAsync(IList<ITabDefinitionModel> tabDefinitionModels)
        {
            var anyIssues = false;

            foreach (TabDefinitionModel tabDefinition in tabDefinitionModels)
            {
                try
                {
                    // The flag is true when exactly one of the definition owner and the data
                    // object owner has a value. For example, an owner set on the definition but
                    // not on the data object gives !true == false, so the flag is true.
                    var tabAccessOwnersDoesNotMatch = !tabDefinition.Owner.HasValue() == tabDefinition.Tab.SerDataObject.Owner.HasValue(); //If both owners are null or if both owners are NOT null then there is no change of ownership
                    var saveBehavior = tabAccessOwnersDoesNotMatch ? "client/tab_added" : "client/tab_modified";
                    if (tabAccessOwnersDoesNotMatch)
                    {
                        // When ownership changes, a clone is saved as a new tab with a new SavedID
                        // and no keyboard shortcut, so the clone cannot take over the original's
                        // shortcut.
                        var newTab = (ISerTab)((ICloneable)tabDefinition.Tab).Clone();
                        newTab.SavedID = Guid.NewGuid();
                        newTab.KeyboardShortcut = null;

                        anyIssues = await SaveAsNewTab(newTab, tabDefinition.Owner);
                    }
                    else
                    {
                        anyIssues = await UpdateTab(tabDefinition);
                    }

                    // anyIssues holds the save result here, and false reports the failure and
                    // skips the push event for this tab.
                    if (!anyIssues)
                    {
                        TabSaveFailed(tabDefinition.Name);
                        continue;
                    }

                    PushClientTabEvents(tabDefinition.Name, saveBehavior);
                }
                catch (EntityTooLargeException)
                {
                    EntitySavedTooLarge();
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                }
            }

            //wait for the tab to be loaded and then send a message
            await LoadTabsAndTabDefinitions(true);
            _messenger.Send(new TabSavedMessage(null));
        }

        public async Task UpdateCollabTabAsync(TabViewModelBase tabViewModel)
        {
            // The modified date is set and the view model is flushed into the Tab before
            // UpdateTab, so the saved tab carries the current layout.
            tabViewModel.TabDefinition.Tab.ModifiedDate = DateTime.Now;
            tabViewModel.TabDefinition.PrepareForSerialization(tabViewModel);

            try
            {
                if (!await UpdateTab(tabViewModel.TabDefinition))
                {
                    TabSaveFailed(tabViewModel.TabDefinition.Name);
                    return;
                }

                // After a successful update, SavedDefinition is taken from _tabsThreadSafe by
                // TabID, so the view model compares later changes against the stored definition.
                // Only global tabs notify other clients.
                tabViewModel.SavedDefinition = _tabsThreadSafe.FirstOrDefault(def => def.TabID == tabViewModel.TabDefinition.TabID);
                tabViewModel.OnSaved();
                if (tabViewModel.TabDefinition.SaveAsGlobalTab)
                {
                    PushClientTabEvents(tabViewModel.TabDefinition.Name, "client/tab_modified");
                }
            }
            catch (EntityTooLargeException)
            {
                EntitySavedTooLarge();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// As an async void method, callers cannot await it. The filters are written into the data
        /// object and saved without sending the saving message.
        /// </summary>
        public async void SaveFilters(List<ISerSavedFilter> serFilters, ISerSavedFilter serCurFilter)
        {
            if (_serClientDataObjectOriginal is null)
            {
                Log.Warn("Could not save filter. Client dataobject is null.");
                return;
            }
            _serClientDataObjectOriginal.SavedFilters = serFilters;
            _serClientDataObjectOriginal.CurrentFilter = serCurFilter;
            await SaveClientDataObject(false);
        }

        private void CloseWindow(CloseSerWindowMessage msg)
        {
            // ActiveWorkspace.Windows.Remove matches the window object itself, so only the same
            // ISerWindow instance is removed.
            ISerWindow window = msg.TabWindow;

            // The window may have been closed by RecreateWindow, in which case we don't want to  
            // continue saving the close within the context of this window.
            if (_activeTabViewModel != null 
                && window != null 
                && window.Tabs != null 
                && window.Tabs.Contains(_activeTabViewModel.TabDefinition.Tab))
            {
                _activeTabViewModel = null;
            }

            if (ActiveWorkspace != null)
            {
                ActiveWorkspace.Windows.Remove(window);
                ActiveWorkspace.ModifiedDate = DateTime.Now;
            }
        }

        private void CloseTab(CloseTabMessage msg)
        {
            // The tab view model is compared by reference. Its Tab is then removed from every
            // window of the active workspace that contains it, and the modified date is updated
            // even when no window contained it.
            if (msg.Tab == _activeTabViewModel)
            {
                _activeTabViewModel = null;
            }

            if (ActiveWorkspace != null)
            {
                foreach (var win in ActiveWorkspace.Windows)
                {
                    if (win.Tabs.Contains(msg.Tab.TabDefinition.Tab))
                    {
                        win.Tabs.Remove(msg.Tab.TabDefinition.Tab);
                    }
                }

                ActiveWorkspace.ModifiedDate = DateTime.Now;
            }
        }

        private void NewTab(NewTabMessage msg)
        {
            // Opening a tab marks the active workspace as modified, even when no window is resized
            // afterwards.
            if (ActiveWorkspace != null)
            {
                ActiveWorkspace.ModifiedDate = DateTime.Now;
            }

            // If in a multimonitor mode, maximize the new window
            if (!_globalWindowManager.IsSharedDisplayMode || msg.Tab == null)
            {
                return;
            }

            // Tab windows that are already maximized are left alone. Each other window is set to
            // Minimized first, then restored as Maximized.
            foreach (var win in _globalWindowManager.GetOpenedWindows<TabWindow>())
            {
                if (win.WindowState == WindowState.Maximized)
                {
                    continue;
                }

                // minimize then restore to maximize properly
                // restore window to desired state
                win.WindowState = WindowState.Minimized;
                RestoreWindowState(win, WindowState.Maximized);
            }
        }

        private void NewTabWindow(NewTabWindowMessage msg)
        {
            // Holding the show-normal key turns forced placement off for the new window.
            var bForcePlacement = !IsShowNormalKeyDown();

            // The first non-null source in this order decides the content of the window: tab,
            // existing tab, existing cell, data sources, launch contents, plugin, map, bookmark. A
            // message with none of them opens nothing.
            if (msg.Tab != null)
            {
                OpenNewTabWindow(msg.Tab, msg.Placement, bForcePlacement, msg.SourceTrigger);
            }
            else if (msg.ExistingTab != null)
            {
                OpenNewTabWindow(msg.ExistingTab.TabDefinition.Tab, msg.Placement, bForcePlacement, msg.SourceTrigger);
            }
            else if (msg.ExistingCell != null)
            {
                // The cell overload returns a task, which is started with RunAsync and not
                // awaited.
                OpenNewTabWindow(msg.ExistingCell, msg.Placement, bForcePlacement, msg.SourceTrigger).RunAsync();
            } 
            else if(msg.DataSources != null)
            {
                OpenNewTabWindow(msg.DataSources, msg.Placement, bForcePlacement, msg.SourceTrigger);
            } 
            else if(msg.LaunchContents != null)
            {
                OpenNewTabWindow(msg.LaunchContents, msg.Placement, bForcePlacement, msg.SourceTrigger);
            } 
            else if (msg.Plugin != null)
            {
                OpenNewTabWindow(msg.Plugin, msg.Placement, bForcePlacement, msg.SourceTrigger);
            }
            else if (msg.Map != null)
            {
                OpenNewTabWindow(msg.Map, msg.Placement, bForcePlacement, msg.SourceTrigger);
            }
            else if (msg.Bookmark != null)
            {
                OpenNewTabWindow(msg.Bookmark, msg.Placement, bForcePlacement, msg.SourceTrigger);
            }
        }
    }
}
