/*
 * Loads the saved tabs and workspaces from the server's data objects into thread-safe collections,
 * deletes them on the server and in those collections, and opens a workspace by rebuilding its
 * windows. Each loader first cancels the token of the run before it, then waits on a semaphore and
 * checks its own token after awaits, so a run that a newer request has overtaken drops its results
 * instead of writing them. Deletion finds the matching local model, calls the server delete and
 * pushes a client event for global items. LoadWorkspace clones the stored workspace, gives its
 * windows and cells fresh ids, updates the LastLoaded and IsDirty flags on OriginalWorkspaces,
 * then creates the tab windows and the prime window, or builds a default workspace with one window
 * per screen when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        private async Task LoadTabsAndTabDefinitions(bool sendReloadedMessage = true)
        {
            // The token source is replaced only inside the semaphore, so this cancels the source
            // of the run that currently holds it (or last held it); that run sees the request at
            // its next check and returns early, releasing the semaphore to this call.
            _tabsLoadingTokenSource.Cancel();

            await _loadTabsSemaphore.WaitAsync();
            try
            {
                // Each run gets its own source, so a later call's Cancel affects only this run and
                // not ones that have already finished.
                _tabsLoadingTokenSource = new CancellationTokenSource();
                var cancellationToken = _tabsLoadingTokenSource.Token;

                var tabs = await GetTabDataObjects();
                if (tabs is null)
                {
                    Log.Error("Loading tabs from dataobject failed.");
                    return;
                }

                // This is checked after the only await; if a newer load was requested during the
                // fetch, this run returns and leaves OriginalTabs and the tab collection as they
                // were.
                if (cancellationToken.IsCancellationRequested)
                {
                    Log.Info("Loading tabs cancelled.");
                    return;
                }

                OriginalTabs = tabs;

                // The collection is cleared and refilled under its own lock, so code that takes
                // the same lock never sees a partly rebuilt list.
                lock (_tabsThreadSafe.Lock)
                {
                    _tabsThreadSafe.Clear();

                    foreach (var tab in OriginalTabs)
                    {
                        // The settings are applied before the model is constructed, so the model
                        // is built from the adjusted tab.
                        tab.ApplyVideoQualitySettingsToTab();

                        var layout = _layoutManager.GetLayout(tab.CurrentLayoutId.ToLayoutTypeString());
                        if (layout is null)
                        {
                            Log.DebugFormat1("unknown layout {0}", tab.CurrentLayoutId.ToLayoutTypeString());
                            // A tab saved with a layout id the layout manager does not recognise
                            // still loads, shown in the four-up layout instead of being dropped.
                            layout = _layoutManager.FourUpLayout;
                        }

                        var tabDefinition = new TabDefinitionModel(tab, layout, _securityManager.SerUser, _securityManager,
                            this, _keyboardShortcutManager, _loginManager);
                        if (tabDefinition.Name.HasValue())
                        {
                            _tabsThreadSafe.Add(tabDefinition);
                        }
                        else
                        {
                            // This should never happen because the name has been setup to a default
                            Log.Warn($@"Saved tab not added because the name is empty: {tabDefinition.TabID}");
                        }
                    }
                }
                // The message is sent after the lock is released but before the semaphore is
                // freed; callers pass false to rebuild quietly.
                SendWorkspaceManagerReLoadedMessage(sendReloadedMessage);
            }
            finally
            {
                _loadTabsSemaphore.Release();
            }
        }

        private void SendWorkspaceManagerReLoadedMessage(bool sendMessage = true)
        {
            if (sendMessage)
            {
                _messenger.Send(new WorkspaceManagerReLoadedMessage());
            }
        }

        /// <summary>
        /// The match uses IsEquivalentTo rather than reference equality, so the caller may pass a
        /// different instance of the same tab. The local definition is removed before the server
        /// delete and is not put back if that delete fails; the client event is pushed only when
        /// the server delete succeeded and the tab was global.
        /// </summary>
        public async Task DeleteTabDefinitionAndTab(TabDefinitionModel deletedTabDefinitionModel)
        {
            var tabDefinitionModelToDelete =
                _tabsThreadSafe.FirstOrDefault(t => deletedTabDefinitionModel.IsEquivalentTo(t));
            if (tabDefinitionModelToDelete != null)
            {
                RemoveTabDefinition(tabDefinitionModelToDelete);
                // The server delete is given the Tab of the model passed in, not of the one found
                // in the collection.
                var wasTabDeleted = await DeleteTab(deletedTabDefinitionModel.Tab);
                if (wasTabDeleted && deletedTabDefinitionModel.SaveAsGlobalTab)
                {
                    PushClientTabEvents(deletedTabDefinitionModel.Tab.Name, "client/tab_removed");
                }
            }
        }

        /// <summary>
        /// Returns whether the definition was in the collection; the caller here ignores the
        /// result.
        /// </summary>
        private bool RemoveTabDefinition(TabDefinitionModel tabDefinition)
        {
            return _tabsThreadSafe.Remove(tabDefinition);
        }

        public async Task DeleteWorkspaceDefinitionAndWorkspace(
            WorkspaceDefinitionModel deletedWorkspaceDefinitionModel)
        {
            // A match needs all three ids equal; the data object ids are compared through
            // null-conditional access, so two workspaces that both lack a data object count as
            // matching on that part.
            var workspaceDefinitionModelToDelete = _workspacesThreadSafe.FirstOrDefault(w =>
                deletedWorkspaceDefinitionModel.Id == w.Id &&
                deletedWorkspaceDefinitionModel.SerWorkspace.Id == w.SerWorkspace.Id &&
                deletedWorkspaceDefinitionModel.SerWorkspace.SerDataObject?.Id == w.SerWorkspace.SerDataObject?.Id);
            if (workspaceDefinitionModelToDelete != null)
            {
                var wasWorkspaceDeleted = await DeleteWorkspace(workspaceDefinitionModelToDelete.SerWorkspace); // remove server/database object
                if (!wasWorkspaceDeleted) // if server object couldn't be deleted, don't remove from client-side collection
                {
                    WorkspaceDeleteFailed(ActiveWorkspace.Name);
                }
                else
                {
                    // Local removal happens only after a successful server delete, so the client
                    // list keeps the workspace when the server still has it.
                    RemoveWorkspace(workspaceDefinitionModelToDelete);
                    if (deletedWorkspaceDefinitionModel.SaveAsGlobalWorkspace)
                    {
                        PushClientWorkspaceEvents(deletedWorkspaceDefinitionModel.Name,
                            "client/workspace_removed");
                    }
                }
            }
        }

        private bool RemoveWorkspace(WorkspaceDefinitionModel workspace)
        {
            return _workspacesThreadSafe.Remove(workspace);
        }

        /// <summary>
        /// Follows the same cancel, wait and recheck pattern as the tab loader, using its own token
        /// source and semaphore.
        /// </summary>
        private async Task LoadWorkspaceAndWorkspaceDefinitionModels()
        {
            _workspacesLoadingTokenSource.Cancel();

            await _loadWorkspacesSemaphore.WaitAsync();
            try
            {
                _workspacesLoadingTokenSource = new CancellationTokenSource();
                var cancellationToken = _workspacesLoadingTokenSource.Token;

                var serSystem = _securityManager.SerSystem;
                ISerDataObjects serWorkspaces = null;
                // OriginalWorkspaces is replaced before the fetch, so if the fetch throws it stays
                // empty while the workspace models keep their previous contents.
                OriginalWorkspaces = new List<ISerWorkspace>();
                try
                {
                    serWorkspaces = await serSystem.GetSerDataObjectsAsync("com.dranetia.oc.workspace");
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                    return; // nothing to load, so return
                }

                // A cancelled run returns before parsing anything, so the models are not rebuilt.
                if (cancellationToken.IsCancellationRequested)
                {
                    Log.Info("Loading workspaces canceled.");
                    return;
                }

                // The returned items may be null, so fall back to an empty sequence
                var workspaces = serWorkspaces?.Items ?? Enumerable.Empty<SerDataObject>();
                // Each object is parsed on the thread pool; one that fails to parse is logged and
                // skipped, and the rest still load. If cancellation is seen mid-loop,
                // OriginalWorkspaces keeps only the items parsed so far and the models are not
                // rebuilt.
                foreach (var serDataObject in workspaces)
                {
                    try
                    {
                        var workspaceToAdd = await Task.Run(() => SerWorkspace.ParseDataObject(serDataObject));
                        OriginalWorkspaces.Add(workspaceToAdd);
                    }
                    catch (Exception e)
                    {
                        Log.DebugException(e);
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        Log.Info("Loading workspaces canceled.");
                        return;
                    }
                }

                try
                {
                    // The models are rebuilt under the collection's lock from the freshly parsed
                    // list, one model per parsed workspace.
                    lock (_workspacesThreadSafe.Lock)
                    {
                        _workspacesThreadSafe.Clear();
                        foreach (var workspace in OriginalWorkspaces)
                        {
                            var workspaceDefinitionModel =
                                new WorkspaceDefinitionModel(workspace, CurrentUser, serSystem);
                            _workspacesThreadSafe.Add(workspaceDefinitionModel);
                        }
                    }
                    // This runs after the lock is released, since C# does not allow await inside a
                    // lock block.
                    await DeleteErroneousWorkspaces();

                    // With no active workspace, the saved workspace that the user's default was
                    // copied from is marked dirty and last loaded. For example, a default with
                    // SavedFromId X flags the OriginalWorkspaces entry whose Id is X; a
                    // SavedFromId of Guid.Empty is treated as no link.
                    if (ActiveWorkspace == null) // The active workspace should not be null unless initializing mid session 
                    {
                        var defaultWorkspace = FindDefaultWorkspaceForCurrentUser();
                        if (defaultWorkspace != null && defaultWorkspace.SerWorkspace.SavedFromId != Guid.Empty)
                        {
                            var originalWorkspace = OriginalWorkspaces
                                .Where(ws => ws.Id.Equals(defaultWorkspace.SerWorkspace.SavedFromId))
                                .FirstOrDefault();
                            if (originalWorkspace is not null)
                            {
                                originalWorkspace.IsDirty = true;
                                originalWorkspace.LastLoaded = true;
                            }
                        }
                    }
                    else // refresh the last loaded status of all the workspace
                    {
                        // Here the flag is set on the definition model whose Id matches the active
                        // workspace, not on the parsed ISerWorkspace.
                        var lastLoadedWorkspaceDefinitionModel =
                            _workspacesThreadSafe.Where(ws => ws.Id == ActiveWorkspace.Id).FirstOrDefault();
                        if (lastLoadedWorkspaceDefinitionModel is not null)
                        {
                            lastLoadedWorkspaceDefinitionModel.LastLoaded = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure while rebuilding or updating the flags is only logged; the
                    // finally block still releases the semaphore.
                    Log.DebugException(e);
                }
            }
            finally
            {
                _loadWorkspacesSemaphore.Release();
            }
        }

        /// <summary>
        /// Always returns a list, empty when the fetch fails. Objects with null Data are skipped,
        /// and an exception part-way through leaves the tabs parsed up to that point in the list.
        /// </summary>
        private async Task<IList<ISerTab>> GetTabDataObjects()
        {
            IList<ISerTab> tabDataObjectsList = new List<ISerTab>();
            try
            {
                // Client side tabs are found via their client_type 
                var tabs = await _securityManager.SerSystem.GetSerDataObjectsAsync(SerTab.CLIENT_TYPE);
                if (tabs is not null && tabs.Items.Count > 0)
                {
                    foreach (var serDataObject in tabs.Items)
                    {
                        if (serDataObject.Data is not null)
                        {
                            var tabDataObject = await Task.Run(() => SerTab.ParseDataObject(serDataObject));
                            tabDataObjectsList.Add(tabDataObject);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return tabDataObjectsList;
        }

        /// <summary>
        /// Fetches every tab object and parses them in order until one's SavedID equals savedId,
        /// returning the raw data object; it returns null when nothing matches, when there are no
        /// items, or when a fetch or parse throws.
        /// </summary>
        private async Task<SerDataObject> FindSerDataObjectForTabBySavedId(Guid savedId)
        {
            try
            {
                // Client side tabs are found via their client_type 
                var tabs = await _securityManager.SerSystem.GetSerDataObjectsAsync(SerTab.CLIENT_TYPE);
                if (tabs is not null && tabs.Items.Count > 0)
                {
                    foreach (var serDataObject in tabs.Items)
                    {
                        var tab = await Task.Run(() => SerTab.ParseDataObject(serDataObject));
                        if (tab.SavedID.Equals(savedId))
                        {
                            return serDataObject;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return null;
        }

        /// <summary>
        /// Takes the first of the user's data objects for the client id, or creates an empty one
        /// when there are none. If the call throws, the field keeps its previous value and that
        /// value is returned, which may be null; CreateWindow and CreateCell depend on this field.
        /// </summary>
        private async Task<ISerClientDataObject> GetClientDataObject()
        {
            try
            {
                var serDataObjects = await _serUser.GetSerDataObjectsAsync(Constants.PhoenixClientId.ToString(), true);
                if (serDataObjects?.Items?.Any() == true)
                {
                    ISerDataObject serDataObject = serDataObjects.Items[0];
                    _serClientDataObject = serDataObject.GetClientDataObject();
                }
                else
                {
                    _serClientDataObject = new SerClientDataObject(null, Constants.PhoenixClientId);
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return _serClientDataObject;
        }

        private void PopulateObservableModels()
        {
            // Clearing and refilling happen in one dispatched action, and only layouts whose
            // IsAccessable is true get a predefined definition.
            _dispatcher.Dispatch(() =>
            {
                _predefinedLayoutDefinitions.Clear();
                foreach (var layout in _layoutManager.PredefinedLayouts
                             .Where(l => l.IsAccessable))
                {
                    _predefinedLayoutDefinitions.Add(new PredefinedTabDefinitionModel(CreateTab(layout), layout,
                        CurrentUser,
                        _securityManager,
                        this, _keyboardShortcutManager, _loginManager));
                }
            });
        }

        /// <summary>
        /// The ser window is stored under the "serWindow" parameter of the view model context, and
        /// its position, size and state are copied to the window context, with the state cast to
        /// int.
        /// </summary>
        private WindowContext CreateWindowContextByISerWindow(ISerWindow serWindow)
        {
            var viewModelContext = new ViewModelContext();
            viewModelContext.AddOrSetParam("serWindow", serWindow);
            return new WindowContext(viewModelContext)
            {
                Left = serWindow.Left,
                Top = serWindow.Top,
                Height = serWindow.Height,
                Width = serWindow.Width,
                WindowState = (int)serWindow.WindowState,
            };
        }

        private async Task CloseOpenedWindows()
        {
            await _globalWindowManager.CloseOpenedWindows<TabWindow>(true);
        }

        /// <summary>
        /// The owner is the current user's UPN, or null when there is no user.
        /// </summary>
        public ISerWorkspace CreateWorkspace()
        {
            var workspace = new SerWorkspace();
            ((ISerWorkspace)workspace).Owner = _serUser?.UPN;
            return workspace;
        }

        public ISerWindow CreateWindow()
        {
            // This stays null until GetClientDataObject has set the client data object.
            if (_serClientDataObject is null)
            {
                return null;
            }

            return _serClientDataObject.NewWindow();
        }

        public ISerCell CreateCell()
        {
            if (_serClientDataObject is null)
            {
                return null;
            }
            return _serClientDataObject.NewCell();
        }

        public void TurnOffWindowAnimation()
        {
        }

        public void OpenWorkspace(ISerWorkspace workspace)
        {
            // When the warning is enabled, the user picks through a dialog: keep opens the
            // workspace without closing windows and saves true as the preference, close saves
            // false and closes them first, and cancel does nothing.
            if (!IsWarningMessageDisabled("recallWorkspaceWarning"))
            {
                var recallWorkspaceModel = new ConfirmationDialogViewModel(PhoenixStrings.RecallWorkspaceWarningTitle,
                    PhoenixStrings.RecallWorkspaceWarning,
                    null, "recallWorkspaceWarning", new DialogButtonModel(
                        PhoenixStrings.KeepOpenWindowsButtonTitle,
                        new StrongActionRelayCommand(async _ =>
                        {
                            UserPreferences.KeepOpenWindows = true;
                            await LoadWorkspace(workspace, true);
                        })),
                    new DialogButtonCancel(PhoenixStrings.CancelButton),
                    new DialogButtonModel(
                        PhoenixStrings.CloseOpenWindowsButtonTitle,
                        new StrongActionRelayCommand(async _ =>
                        {
                            UserPreferences.KeepOpenWindows = false;
                            await LoadWorkspace(workspace);
                        })));
                _globalWindowManager.ShowConfirmationDialog(recallWorkspaceModel);
                // If the user ticked the option, the key is disabled, so later calls take the else
                // branch and use the stored KeepOpenWindows preference without asking.
                if (recallWorkspaceModel.DoNotShowThisWarning)
                    DisableWarningMessage(recallWorkspaceModel.WarningKey).RunAsync();
            }
            else
            {
                // When no preferences are loaded, the open windows are closed before loading.
                if (UserPreferences != null && UserPreferences.KeepOpenWindows)
                {
                    // Do not fire and forget... DO NOT use .Rendezvous()
                    LoadWorkspace(workspace, true).RunAsync();
                }
                else
                {
                    // Do not fire and forget... DO NOT use .Rendezvous()
                    LoadWorkspace(workspace).RunAsync();
                }
            }
        }

        /// <summary>
        /// A second call while one is running returns at once and is not queued. Exceptions are
        /// logged and rethrown, and the flag is cleared in finally so a failed load does not block
        /// later ones.
        /// </summary>
        public async Task LoadWorkspace(ISerWorkspace serWorkspace, bool keepOpenedWindows, bool useWorkspaceAsGiven = false)
        {
            if (IsWorkspaceLoading)
            {
                Log.Debug("Already loading workspace");
                return;
            }

            IsWorkspaceLoading = true;

            // Turn off warning about multi-camera sync.
            MultiTabSyncHelper.LAST_PLAYPARAMETER = null;

            try
            {
                TurnOffWindowAnimation();

                // Unless useWorkspaceAsGiven is set, the stored original with the same Id is
                // cloned and the clone is changed; if no original matches, the given object itself
                // is changed in place.
                if (serWorkspace is not null && OriginalWorkspaces is not null)
                {
                    if (!useWorkspaceAsGiven)
                    {
                        var originalWorkspace = OriginalWorkspaces.FirstOrDefault(t => t.Id == serWorkspace.Id);
                        if (originalWorkspace is not null)
                        {
                            // Make a clean copy so that we don't modify the OriginalWorkspace
                            serWorkspace = (SerWorkspace)((ICloneable)originalWorkspace).Clone();
                        }
                    }

                    serWorkspace.ApplyStoredSettingsToTabs();

                    // Every window and cell gets a new Guid. When the active window is renumbered,
                    // ActiveWindowId is moved to its new id, so it still points at the same
                    // window: old id A becomes N and ActiveWindowId changes from A to N.
                    foreach (var serWindow in serWorkspace.Windows)
                    {
                        var id = Guid.NewGuid();
                        if (serWorkspace.ActiveWindowId == serWindow.Id)
                        {
                            serWorkspace.ActiveWindowId = id;
                        }

                        serWindow.Id = id;
                        foreach (var serTab in serWindow.Tabs)
                        {
                            foreach (var serCell in serTab.Cells)
                            {
                                serCell.Id = Guid.NewGuid();
                            }
                        }
                    }

                    // Add Collaborative tabs (watchparty)
                    UpdateWorkspaceCollabTabs(serWorkspace);

                    // Initialize the active tab to the active window so navigating across monitors behaves as expected
                    if (serWorkspace is not null && serWorkspace.Windows is not null) // Setup the Active SerTab property
                    {
                        var activeWindow = serWorkspace.Windows.FirstOrDefault(t => t.Id == serWorkspace.ActiveWindowId);
                        // The active tab is set only when the selected index is below the tab
                        // count.
                        if (activeWindow != null && activeWindow.SelectedTabIndex < activeWindow.Tabs.Count)
                        {
                            ActiveSerTab = activeWindow.Tabs[activeWindow.SelectedTabIndex];
                        }
                    }
                }

                // This is assigned even when null, and the else branch below then builds a default
                // workspace.
                ActiveWorkspace = serWorkspace;

                if (ActiveWorkspace != null)
                {
                    // Reset the last loaded of each Workspace
                    foreach (var ws in OriginalWorkspaces)
                    {
                        // Every flag is cleared first, so at most the one entry set below ends up
                        // flagged.
                        ws.LastLoaded = false;
                        ws.IsDirty = false;
                    }

                    // Toggle the last loaded state if the workspace loaded is a global workspace
                    if (!String.IsNullOrEmpty(ActiveWorkspace.Name) && !ActiveWorkspace.Name.Equals(DranetiaCurrentWorkspaceName))
                    {
                        // A named workspace other than the current-workspace name marks its own
                        // stored entry as last loaded.
                        var originalWorkspace = OriginalWorkspaces
                            .Where(ws => ws.Id == ActiveWorkspace.Id)
                            .FirstOrDefault();
                        if (originalWorkspace is not null)
                        {
                            originalWorkspace.LastLoaded = true;
                        }
                    }
                    else if (ActiveWorkspace.SavedFromId != Guid.Empty)
                    {
                        // Otherwise a workspace copied from a stored one marks that source as last
                        // loaded and dirty.
                        var savedFromWorkspace = OriginalWorkspaces
                            .Where(ws => ws.Id == ActiveWorkspace.SavedFromId)
                            .FirstOrDefault();
                        if (savedFromWorkspace is not null)
                        {
                            savedFromWorkspace.LastLoaded = true;
                            savedFromWorkspace.IsDirty = true;
                        }
                        else 
                        {
                            // We are here because this workspace was imported from another data set.
                            // Delete SavedFromId to link to the workspace we are copying.
                            ActiveWorkspace.SavedFromId = Guid.Empty;
                        }
                    }

                    // The cached active tab view model is cleared before the windows are rebuilt.
                    _activeTabViewModel = null;

                    if (!keepOpenedWindows)
                        await CloseOpenedWindows();

                    var firstNonPrimeWindow = null as TabWindow;
                    var firstNonPrimeWindowState = WindowState.Normal;

                    // The list is cleared and then filled with a clone of each non-prime window
                    // created below.
                    RecentlyCreatedSerWindows.Clear();

                    if (_globalWindowManager.IsSharedDisplayMode)
                    {
                        PreprocessWorkspaceForSharedDisplayMode();
                    }

                    // Windows are created in descending ZIndex order.
                    foreach (var window in ActiveWorkspace.Windows.OrderByDescending(t=> t.ZIndex))
                    {
                        Log.Debug("Load Windows " + window.WindowType + "  " +
                                  window.Tabs[0].CurrentLayoutId);
                        if (window.WindowType != WindowType.Prime)
                        {
                            RecentlyCreatedSerWindows.Add((ISerWindow)((ICloneable)window).Clone());

                            var nonPrimaryTabWindow = CreateTabWindow(window);
                            // The first non-prime window whose ZIndex equals the prime window's is
                            // held back with its saved state and handed to LoadPrimeWindow; every
                            // other one is minimized first when saved minimized, then has its
                            // state restored.
                            if (window.ZIndex == ActiveWorkspace.PrimeWindow.ZIndex &&
                                firstNonPrimeWindow is null)
                            {
                                firstNonPrimeWindow = nonPrimaryTabWindow;
                                firstNonPrimeWindowState = window.WindowState;
                            }
                            else
                            {
                                if (window.WindowState == WindowState.Minimized)
                                {
                                    nonPrimaryTabWindow.WindowState = System.Windows.WindowState.Minimized;
                                }
                                RestoreWindowState(nonPrimaryTabWindow, window.WindowState.ToSystemWindowState());
                            }
                        }
                    }

                    // In shared display mode the prime window is not loaded.
                    if (!_globalWindowManager.IsSharedDisplayMode)
                    {
                        LoadPrimeWindow(firstNonPrimeWindow, firstNonPrimeWindowState);
                    }
                }
                else if (ActiveWorkspace is null)
                {
                    // With no workspace, an empty one is built under the current-workspace name
                    // with a new id. Its prime window comes from the client data object and is
                    // null if that has not been loaded.
                    ActiveWorkspace = CreateWorkspace();
                    ActiveWorkspace.Id = Guid.NewGuid();
                    ActiveWorkspace.Name = DranetiaCurrentWorkspaceName;
                    ActiveWorkspace.WorkspacePresetIndex = default;
                    ActiveWorkspace.IsExplicitlySaved = false;
                    ActiveWorkspace.LastLoaded = false;
                    ActiveWorkspace.IsDirty = false;
                    ActiveWorkspace.ModifiedDate = DateTime.Now;
                    ActiveWorkspace.KeyboardShortcut = string.Empty;
                    ActiveWorkspace.PrimeWindow = _serClientDataObject?.NewWindow();
                    ActiveWorkspace.Windows = new List<ISerWindow>();

                    // create multiple primary windows based on # of monitors connected.
                    // we check to make sure there is one open for each of them too.
                    foreach (var screen in Screen.AllScreens)
                    {
                        // One default window is created for each connected screen, using whether
                        // the screen is primary and its bounds.
                        CreateDefaultWindow(PrimeDockManager, screen.Primary, screen.Bounds);
                    }
                }

                //Update the message without recreating the pane
                _messenger.Send(new WorkspaceDefinitionChangedMessage(null));
            }
            catch (Exception e)
            {
                Log.Error("Error loading Workspace...", e);
                throw;
            }
            finally
            {

                // This runs after every attempt that got past the loading guard, whether it
                // succeeded or threw, and the layout views are refreshed after it.
                IsWorkspaceLoading = false;

                // This makes sure the Layouts view are refreshed for all tabviewmodel
                _navigationManager.UpdateSelectedCellSerDataSource(false);
            }
        }
    }
}
