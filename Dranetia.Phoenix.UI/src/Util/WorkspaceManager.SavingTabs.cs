/*
 * Saves tabs and workspaces as server data objects, tracks which tab is active, picks the cell
 * that should receive a new source, and keeps the user's snoozed and disabled warning keys.
 * SaveTabAsync first captures plugin state, trims cells, and records playback and PTZ state on the
 * live definition. It then either clones the definition under a new id and adds it (SavingNewTab,
 * SaveAsNewTab) or swaps it into OriginalTabs and overwrites the stored JSON (SavingExistingTab,
 * UpdateTab). After a successful save it can push client events, reloads the tab lists, and posts
 * TabSavedMessage. OriginalTabs, _activeTabViewModel, ActiveSerTab and UserPreferences are shared
 * with the rest of the partial class.
 */
using Dranetia.Phoenix.Interfaces.User;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Resources.Requests;
using Dranetia.Serenity.Utils;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Messages;
using System;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using System.Linq;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        /// <summary>
        /// Any view model that is not a TabViewModel returns without saving or raising a message.
        /// Only EntityTooLargeException is handled here. Other exceptions, such as the
        /// KeyNotFoundException from SavingExistingTab, reach the caller; ReceiveTabSavingMessage
        /// logs them.
        /// </summary>
        public async Task SaveTabAsync(TabViewModelBase tabViewModelBase, string saveAsName, string saveAsDescription, string keyboardShortcutDisplayString, bool isGlobal, bool isCollaborative)
        {
            var retVal = false;

            if (tabViewModelBase is not TabViewModel tabViewModel)
                return;

            var tabDefinition = tabViewModel.TabDefinition;
            tabDefinition.Tab.ModifiedDate = DateTime.Now;

            tabDefinition.PrepareForSerialization(tabViewModel);

            await GetStateForPluginsInTab(tabViewModel);

            // The ids of stored cells that have no matching cell view model. Example: 4 stored
            // cells and 3 view models with one id missing gives 4≠3 and 4≠1, so that one cell is
            // removed. With 0 view models all 4 ids are missing, 4==4, and nothing is removed.
            var tabCells = tabDefinition.Tab.Cells.Select(t => t.Id).Except(tabViewModel.CellViewModels.Select(t => t.CellInfo.Id)).ToList();
            if (tabDefinition.Tab.Cells.Count() != tabViewModel.CellViewModels.Count() && tabDefinition.Tab.Cells.Count() != tabCells.Count())
            {
                foreach (var hiddenCellId in tabCells)
                {
                    var hiddenCell = tabDefinition.Tab.Cells.FirstOrDefault(t => t.Id == hiddenCellId);
                    // Each id came from Cells itself, so the lookup finds the cell to remove.
                    tabDefinition.Tab.Cells.Remove(hiddenCell);
                }
            }

            // The tab's sync playback state is stored on the tab and copied to every video cell in
            // the sync group, so both carry the same snapshot.
            if (tabViewModel.CurrentSyncPlaybackManager != null && tabViewModel.CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                var state = tabViewModel.CurrentSyncPlaybackManager.GetPlaybackState();
                tabDefinition.Tab.SyncPlaybackState = state;

                foreach (var cell in tabViewModel.CellViewModels.OfType<VideoCellViewModelBase>().Where(t => t.TucsonController != null && t.TucsonController.IsPartOfSyncPlaybackGroup))
                {
                    cell.CellInfo.SyncPlaybackState = state;
                }
            }

            // A video cell gets its own playback state only if it has a PlaybackManager. PTZ state
            // is backed up for every video cell either way.
            foreach (var cell in tabViewModel.CellViewModels.OfType<VideoCellViewModelBase>())
            {
                if (cell.PlaybackManager != null)
                {
                    var state = cell.PlaybackManager.GetPlaybackState();
                    cell.CellInfo.SinglePlaybackState = state;
                }

                cell.BackupPtzState();
            }

            // When saveAsName HasValue, the tab is stored as a new data object under that name.
            // Otherwise the existing data object is updated.
            var isSaveAs = saveAsName.HasValue();

            try
            {
                if (isSaveAs)
                {
                    retVal = await SavingNewTab(tabViewModel, saveAsName, saveAsDescription, keyboardShortcutDisplayString, isGlobal);
                }
                else
                {
                    retVal = await SavingExistingTab(tabViewModel);
                }

                if (retVal)
                {
                    // If it is saved as a global tab we need to push a message to the subscribers to let them know that the tab was
                    // saved so that they can load it.
                    var commandToSend = isSaveAs ? "client/tab_added" : "client/tab_modified";

                    // The live definition's SaveAsGlobalTab flag decides this for save-as as well,
                    // even though the saved data is a clone.
                    if (tabDefinition.SaveAsGlobalTab)
                    {
                        PushClientTabEvents(tabDefinition.Name, commandToSend);
                    }

                    // Collaborative saves skip the full reload of tabs and definitions.
                    if (!isCollaborative)
                    {
                        await LoadTabsAndTabDefinitions(true);
                    }

                    // The message is marshalled to the UI thread because this code may resume on
                    // another thread after the awaits.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { _messenger.Send(new TabSavedMessage(tabViewModel)); });
                }
                else
                {
                    // A false result from either save path is reported here; it is not thrown.
                    TabSaveFailed(tabDefinition.Name);
                }
            }
            catch (EntityTooLargeException)
            {
                EntitySavedTooLarge();
            }
        }

        /// <summary>
        /// This is an async void message handler, so an exception left unhandled would not return
        /// to any caller. Every exception is therefore caught and logged.
        /// </summary>
        private async void ReceiveTabSavingMessage(TabSavingMessage msg)
        {
            try
            {
                await SaveTabAsync(msg.Tab, msg.SaveAsName, msg.SaveAsDescription, msg.KeyboardShortcutDisplayString,
                    msg.IsGlobal, msg.IsCollaborative);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private async Task<bool> SavingNewTab(TabViewModelBase tabViewModel, string saveAsName,
                string saveAsDescription, string keyboardShortcutDisplayString, bool isGlobal)
        {
            // The clone is the data actually sent. Its id, name, description and shortcut are set
            // before they are copied back to the live definition.
            var tabDef = (TabDefinitionModel)tabViewModel.TabDefinition.Clone();

            tabDef.TabID = Guid.NewGuid();
            tabDef.Name = saveAsName;
        
            //Clear KeyboardShortcut when Saving a New Tab
            tabDef.KeyboardShortcut = null;

            if (saveAsDescription != null)
                tabDef.Description = saveAsDescription;

            if (keyboardShortcutDisplayString != null)
            {
                // The shortcut is removed within the given scope and for the live tab's owner
                // before the new tab takes it.
                RemoveKeyboardShortcut(keyboardShortcutDisplayString, isGlobal, tabViewModel.TabDefinition.Owner);
                tabDef.KeyboardShortcut = keyboardShortcutDisplayString;
            }

            // SavedDefinition is replaced before the server call, whatever its result.
            tabViewModel.SavedDefinition = tabDef;

            // Push Name/Description/Id/Shortcut over to the tabDefinition.tab that is in the tabcontainer.
            tabViewModel.TabDefinition.Name = tabDef.Name;
            tabViewModel.TabDefinition.Description = tabDef.Description;
            tabViewModel.TabDefinition.TabID = tabDef.TabID;
            tabViewModel.TabDefinition.KeyboardShortcut = tabDef.KeyboardShortcut;
            tabViewModel.TabDefinition.TabType = tabDef.TabType;
            tabViewModel.TabDefinition.TabMode = tabDef.TabMode;

            // The live definition's owner decides the scope: a null owner makes SaveAsNewTab store
            // the tab as global.
            return await SaveAsNewTab(tabDef.Tab, tabViewModel.TabDefinition.Owner);
        }

        private async Task<bool> SavingExistingTab(TabViewModelBase tabViewModel, ITabDefinitionModel tabDefinition = null)
        {
            if (tabViewModel != null)
                tabDefinition = tabViewModel.TabDefinition;

            // The stored tab is matched by its SavedID against the live definition's TabID. With
            // no match the save stops with KeyNotFoundException.
            var originalTab = OriginalTabs.FirstOrDefault(tab => tab.SavedID == tabDefinition.TabID);

            if (originalTab == null)
                throw new KeyNotFoundException(tabDefinition.TabID.ToString());

            // Reusing the stored data object lets UpdateTab write to it without a server lookup.
            if (originalTab.SerDataObject != null)
                tabDefinition.Tab.SerDataObject = originalTab.SerDataObject;

            // Inserting before removing keeps the position. Example: the original at index 2 moves
            // to 3 on insert and is then removed, leaving the new tab at 2.
            var index = OriginalTabs.IndexOf(originalTab);

            OriginalTabs.Insert(index, tabDefinition.Tab);
            OriginalTabs.Remove(originalTab);

            var success = await UpdateTab(tabDefinition);

            // The saved snapshot is a clone, so later edits to the live definition do not change
            // it until the next successful save.
            if (success && tabViewModel != null)
                tabViewModel.SavedDefinition = tabDefinition.Clone() as TabDefinitionModel;

            return success;
        }

        /// <summary>
        /// Tab settings are stored before the whole tab is serialized to JSON and sent as a new
        /// data object of SerTab.CLIENT_TYPE. EntityTooLargeException is rethrown so SaveTabAsync
        /// can report it; any other failure is logged and returns false.
        /// </summary>
        private async Task<bool> SaveAsNewTab(ISerTab tab, string owner)
        {
            var retVal = false;
            var sys = _securityManager.SerSystem;

            tab.StoreTabSettings();
            try
            {
                var serDataObjects = await sys.GetSerDataObjectsAsync();

                var jsonString = JsonConvert.SerializeObject(tab);

                var saveTab = new SerNewDataObjectRequest(SerTab.CLIENT_TYPE, jsonString);
                if (owner == null)
                    saveTab.Global = true;
                else
                    saveTab.Global = false;
                
                // save tab should be new data object
                if (saveTab != null)
                    retVal = await serDataObjects.AddDataObjectAsync(saveTab);
            }
            catch (EntityTooLargeException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                Log.DebugException(ex);
                retVal = false;
            }

            return retVal;
        }
        
        /// <summary>
        /// The cached data object is used if present, otherwise it is looked up by SavedID. If
        /// neither is found, it logs and returns false without saving. The Data is overwritten with
        /// the full JSON, and exceptions from SaveAsync are not caught here.
        /// </summary>
        private async Task<bool> UpdateTab(ITabDefinitionModel tabDefinitionModel)
        {
            var tab = tabDefinitionModel.Tab;

            tab.StoreTabSettings();

            var serDataObj = tab.SerDataObject;

            if (serDataObj == null)
                serDataObj = await FindSerDataObjectForTabBySavedId(tab.SavedID);

            if (serDataObj == null)
            {
                Log.Debug($"Could not find a SerDataObject for tab {tab.SavedID}");
                return false;
            }

            serDataObj.Data = JsonConvert.SerializeObject(tab);

            var result = await serDataObj.SaveAsync();

            return (result).IsSuccess;
        }

        /// <summary>
        /// The data object is looked up in the same way as in UpdateTab. Local tab settings are
        /// removed only after the server reports the delete as successful.
        /// </summary>
        private async Task<bool> DeleteTab(ISerTab tab)
        {
            var serDataObj = tab.SerDataObject;

            if (serDataObj == null)
                serDataObj = await FindSerDataObjectForTabBySavedId(tab.SavedID);

            if (serDataObj == null)
            {
                Log.Debug($"Could not find a SerDataObject for tab {tab.SavedID}");
                return false;
            }

            var result = await serDataObj.DeleteAsync();

            if (result)
            {
                // remove tab settings
                tab.RemoveTabSettings();
            }

            return result;
        }

        /// <summary>
        /// Gets the current user's WorkspaceDefinitions whose SerWorkspace has no Id
        /// And deletes their SerWorkspaces and their WorkspaceDefinitions
        /// </summary>
        private async Task DeleteErroneousWorkspaces()
        {
            try
            {
                // Returns false for an empty owner or a null user. A domain-local user matches on
                // the employee Name. If that fails, or the user is not domain-local, the owner is
                // compared with the UPN.
                Func<string, ISerUser, bool> checkIsMyWorkspace = (owner, user) =>
                {
                    var retVal = false;

                    if (owner.IsNullOrEmpty() || user == null) return retVal;

                    retVal = user.IsDomainLocal;
                    retVal = retVal && owner == ((IEmployeeInfo)user).Name;
                    if (!retVal)
                    {
                        retVal = owner == user.UPN;
                    }

                    return retVal;
                };

                // Matching workspaces are collected first and deleted afterwards, so the
                // thread-safe collection is not changed while ForEach walks it.
                await Task.Run(async () =>
                {
                    var workspaces = new List<WorkspaceDefinitionModel>();
                    _workspacesThreadSafe.ForEach(wdm =>
                    {
                        // An Id equal to the empty Guid marks a workspace that never received a
                        // server id.
                        if (wdm.SerWorkspace.Id.Equals(default(Guid)))
                        {
                            // get current user logon and match workspaces owner
                            if (checkIsMyWorkspace(wdm.SerWorkspace.SerDataObject?.Owner, _serUser))
                            {
                                workspaces.Add(wdm);
                            }

                        }
                    });

                    foreach (var ws in workspaces)
                    {
                        await DeleteWorkspaceDefinitionAndWorkspace(ws);
                    }
                });
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        /// The data is refreshed with the current JSON before DeleteAsync. Workspace tab settings
        /// are cleared only on success. A missing data object or any exception returns false.
        /// </summary>
        private async Task<bool> DeleteWorkspace(ISerWorkspace workspace)
        {
            var result = false;

            try
            {
                var jsonString = JsonConvert.SerializeObject(workspace);

                if (workspace.SerDataObject != null)
                {
                    workspace.SerDataObject.Data = jsonString;

                    result = await workspace.SerDataObject.DeleteAsync();

                    if (result)
                    {
                        // remove tab settings
                        workspace.RemoveWorkspaceTabSettings();
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return result;
        }

        /// <summary>
        /// Without a SerDataObject this only logs and returns false. EntityTooLargeException is
        /// rethrown to the caller; other exceptions are logged and give false.
        /// </summary>
        private async Task<bool> UpdateWorkspace(ISerWorkspace workspace)
        {
            var result = false;

            try
            {
                var jsonString = JsonConvert.SerializeObject(workspace);

                if (workspace.SerDataObject != null)
                {
                    workspace.SerDataObject.Data = jsonString;

                    result = (await workspace.SerDataObject.SaveAsync()).IsSuccess;
                }
                else
                {
                    Log.DebugFormat1("Could not find SerDataObject for workspace {0}", workspace.Id);
                }
            }
            catch (EntityTooLargeException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return result;
        }

        public TabViewModelBase GetActiveTabViewModel()
        {
            return _activeTabViewModel;
        }

        public ISerTab ActiveSerTab { get; private set; }

        /// <summary>
        /// Selecting a cell makes that cell's tab the active tab.
        /// </summary>
        private void ReceiveCellSelectedMessage(CellSelectedMessage cellSelectedMessage)
        {
            SetActiveWindowAndTabViewModel(cellSelectedMessage.SelectedCell.TabViewModel);
        }

        /// <summary>
        /// Makes the monitor wall tab the active tab when it belongs to a recently created window.
        /// </summary>
        /// <param name="monitorWallTabViewModel"></param>
        public void MonitorWallTabViewModelActivated(MonitorWallTabViewModel monitorWallTabViewModel)
        {
            if (IsTabRecentlyActive(monitorWallTabViewModel))
            {
                SetActiveWindowAndTabViewModel(monitorWallTabViewModel);
            }
        }

        /// <summary>
        /// Returns true unless the tab is found in a recently created window while a different
        /// ActiveSerTab is set. Finding it clears that window's Tabs, so a second call for the same
        /// tab returns true. Example: tab A is in a new window and B is active, giving false; the
        /// next call for A gives true.
        /// </summary>
        public bool IsTabRecentlyActive(TabViewModelBase tabViewModelBase)
        {
            var retVal = true;
            // The windows and their tabs are copied because the loop clears a window's Tabs.
            var serWindowCopy = RecentlyCreatedSerWindows.ToList();

            foreach (var serWindow in serWindowCopy)
            {
                var listOfTabsCopy = serWindow.Tabs.ToList();

                if (listOfTabsCopy.FirstOrDefault(t => t.Id == tabViewModelBase.TabDefinition.Tab.Id) != null)
                {
                    if (ActiveSerTab != null && tabViewModelBase.TabDefinition.Tab.Id != ActiveSerTab.Id)
                    {
                        retVal = false;
                    }

                    serWindow.Tabs.Clear();

                    break;
                }
            }

            return retVal;
        }

        private void SetActiveWindowAndTabViewModel(TabViewModelBase tabViewModel)
        {
            // The active tab is set even when no window is found for it; ActiveWindowId changes
            // only when one is found.
            if (ActiveWorkspace != null && tabViewModel != null)
            {
                var serWindow = GetWindow(tabViewModel.TabDefinition.Tab);

                _activeTabViewModel = tabViewModel;

                if (serWindow != null)
                {
                    ActiveWorkspace.ActiveWindowId = serWindow.Id;
                }
            }
        }

        public TabViewModelBase GetMostRecentTabViewModel()
        {
            TabViewModelBase tabViewModelBase = null;

            // Windows come in the order given by GetSortedWindows, and the first one with a
            // selected tab wins.
            foreach (var window in _globalWindowManager.GetSortedWindows())
            {
                tabViewModelBase = GetCurrentSelectedTabViewModel(window);

                if (tabViewModelBase != null)
                {
                    return tabViewModelBase;
                }
            }

            return null;
        }

        /// <summary>
        /// For a TabWindow, the selected tab is reached through its content's TabContainerViewBase
        /// and that control's DataContext. For an ExportRetrimWindow it is the export's retrim tab.
        /// Any other window, or a break in that chain, gives null.
        /// </summary>
        public TabViewModelBase GetCurrentSelectedTabViewModel(Window window)
        {
            TabViewModelBase tabViewModelBase = null;

            if (window == null)
                return null;

            if (window is TabWindow)
            {
                var tabContentControl = (window as TabWindow).DockableWindowContent;

                if (tabContentControl != null)
                {
                    if (tabContentControl.Content is TabContainerViewBase container)
                    {
                        if (container.DataContext is TabContainerViewModelBase viewModel)
                        {
                            tabViewModelBase = viewModel.SelectedTabViewModel;
                        }
                    }
                }
            }
            else if (window is ExportRetrimWindow)
            {
                if ((window as ExportRetrimWindow).DataContext is ExportViewModel viewModel)
                {
                    tabViewModelBase = viewModel.RetrimTabViewModel;
                }
            }

            return tabViewModelBase;
        }

        public CellViewModelBase GetNextAvailableCell(SourceDoubleClickOptions? forceDoubleClickOption = null, CellContentType? additionalReplaceableType = null)
        {
            var tabViewModel = GetActiveTabViewModel() as TabViewModel;

            // Retrim tabs never receive new sources.
            if (tabViewModel == null || tabViewModel is RetrimTabViewModel)
                return null;

            // A forced option overrides the user preference; with neither, the selected cell is
            // replaced.
            switch (forceDoubleClickOption ?? UserPreferences?.SourceDoubleClickOption ?? SourceDoubleClickOptions.ReplaceSelected)
            {
                case SourceDoubleClickOptions.ReplaceSelected:

                    //Find Selected Cell & if selected is Empty or Playback (or null) return the new source into Cell
                    var selectedCellViewModel = tabViewModel.GetSelectedCellViewModel();
                    // With no selected cell the content type falls back to Empty, so that case
                    // returns the null selection and the empty-cell search is not reached.
                    switch (selectedCellViewModel?.CellInfo?.ContentType ?? CellContentType.Empty)
                    {
                        case CellContentType.Empty:
                        case CellContentType.Playback:
                            return selectedCellViewModel;
                        default:
                            // Without an extra replaceable type, an occupied non-playback
                            // selection falls through to the empty-cell search.
                            if (!additionalReplaceableType.HasValue)
                            {
                                break;
                            }
                            // The selection is non-null here, so only its content type is
                            // compared. Example: a selected Map cell with
                            // additionalReplaceableType Map is returned; with ClientPlugin the
                            // search continues.
                            if (selectedCellViewModel == null ? !additionalReplaceableType.HasValue : selectedCellViewModel.CellInfo?.ContentType == additionalReplaceableType)
                            {
                                return selectedCellViewModel;
                            }

                            break;
                    }

                    goto case SourceDoubleClickOptions.ReplaceNextAvailableEmptyOrPlaybackCell;

                case SourceDoubleClickOptions.ReplaceNextAvailableEmptyOrPlaybackCell:

                    //Find first Empty Cell
                    var emptyCell = tabViewModel.GetFirstEmptyCellViewModel();

                    //If no Empty Cells we need to replace a cell
                    if (emptyCell == null && UserPreferences.ActiveTabIsFullOption == ActiveTabIsFullOptions.ReplaceExistingPlaybackCell)
                    {
                        emptyCell = tabViewModel.GetNextCellViewModel(CellContentType.Playback);
                        if (emptyCell == null && additionalReplaceableType.HasValue)
                        {
                            emptyCell = tabViewModel.GetNextCellViewModel(additionalReplaceableType.Value);
                        }
                    }

                    return emptyCell;

                case SourceDoubleClickOptions.NewMonitorWallTab:
                case SourceDoubleClickOptions.None:
                default:
                    return null;
            }
        }

        /// <summary>
        /// ThrowIfUserPreferencesFailsToLoad runs before UserPreferences is touched. AddOrUpdate
        /// replaces any earlier time for the same key. IsWarningMessageSnoozed compares this time
        /// with DateTime.UtcNow, so until should be in UTC.
        /// </summary>
        public async Task SnoozeWarningMessage(string warningKey, DateTime until)
        {
            await ThrowIfUserPreferencesFailsToLoad();
            if (UserPreferences.SnoozedWarningMessageKeys == null)
                UserPreferences.SnoozedWarningMessageKeys = new ConcurrentDictionary<string, DateTime>();

            UserPreferences.SnoozedWarningMessageKeys.AddOrUpdate(warningKey, until);
            await SaveClientDataObject();
        }

        /// <summary>
        /// The key is appended without a duplicate check. Contains in IsWarningMessageDisabled is
        /// unaffected by duplicates.
        /// </summary>
        public async Task DisableWarningMessage(string warningKey)
        {
            await ThrowIfUserPreferencesFailsToLoad();
            if (UserPreferences.DisabledWarningMessageKeys == null)
                UserPreferences.DisabledWarningMessageKeys = new List<string>();

            UserPreferences.DisabledWarningMessageKeys.Add(warningKey);
            await SaveClientDataObject();
        }

        /// <summary>
        /// Hint and performance-warning resets happen even if loading preferences then throws.
        /// Preferences are saved only if either collection existed; with both null, nothing is
        /// saved.
        /// </summary>
        public async Task EnableAllWarningMessages()
        {
            // Reset warning hints
            _messenger.Send(new ResetAllWarningsHintsMessage());

            // Reset Windows Performance Warning
            ResetWindowsPerformanceWarning();

            await ThrowIfUserPreferencesFailsToLoad();
            var changesWereMade = false;
            if (UserPreferences.DisabledWarningMessageKeys != null)
            {
                UserPreferences.DisabledWarningMessageKeys.Clear();
                changesWereMade = true;
            }

            if (UserPreferences.SnoozedWarningMessageKeys != null)
            {
                UserPreferences.SnoozedWarningMessageKeys.Clear();
                changesWereMade = true;
            }

            if (changesWereMade)
                await SaveClientDataObject();
        }

        /// <summary>
        /// This flag lives in workstation data, not in the user preferences saved by
        /// SaveClientDataObject.
        /// </summary>
        public void ResetWindowsPerformanceWarning()
        {
            _workstationDataRepository.WorkstationData.SuppressPerformanceWarning = false;
            _workstationDataRepository.Save();
        }

        public bool IsWarningMessageSnoozed(string warningKey)
        {
            // While this flag is set, every warning key counts as snoozed.
            if (_disableLicensingExpirationWarnings)
                return true;

            if (UserPreferences?.SnoozedWarningMessageKeys != null)
            {
                // A missing key yields DateTime.MinValue, which is never later than now, so the
                // key is not snoozed.
                var snoozeTime = UserPreferences.SnoozedWarningMessageKeys.Find(warningKey, DateTime.MinValue);
                if (DateTime.UtcNow < snoozeTime)
                    return true;
            }

            return false;
        }

        public bool IsWarningMessageDisabled(string warningKey)
        {
            return UserPreferences?.DisabledWarningMessageKeys != null && UserPreferences.DisabledWarningMessageKeys.Contains(warningKey);
        }

        /// <summary>
        /// The checks run in order: sources, start infos and bookmarks count as Playback, then map
        /// drawings, then plugin start infos split by plugin type. Anything else, including null,
        /// is Empty.
        /// </summary>
        private CellContentType DetectCellContentType(object cellContent)
        {
            if (cellContent is ISerDataSource || cellContent is IDataSourceStartInfo || cellContent is BookmarkModel)
                return CellContentType.Playback;
            if (cellContent is MapDrawingModel)
                return CellContentType.Map;
            if (cellContent is IPluginStartInfo pluginInfo)
            {
                return pluginInfo.Type == PluginType.Server ? CellContentType.ServerPlugin : CellContentType.ClientPlugin;
            }

            return CellContentType.Empty;
        }
    }
}
