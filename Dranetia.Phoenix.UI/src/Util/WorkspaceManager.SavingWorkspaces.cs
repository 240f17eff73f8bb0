/*
 * Persists the user's window layouts as workspaces in a server data-object store and rebuilds tab
 * windows from saved window definitions. On a save of the current layout, a snapshot taken through
 * the dispatcher is written into ActiveWorkspace as the unnamed default workspace. That workspace
 * takes the place of the user's stored default in OriginalWorkspaces and inherits its
 * SerDataObject. Whether a workspace has a SerDataObject decides between UpdateWorkspace and
 * SaveNewWorkspace. Named saves (SaveAsNewWorkspace, SaveWorkspacesAsync) register models in
 * _workspacesThreadSafe, point the default's SavedFromId at the new workspace and save each model
 * through SaveWorkspaceChangesAsync. Failures show error dialogs or are logged, and global changes
 * raise client events.
 */
using Dranetia.Phoenix.Common.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Resources.Requests;
using Dranetia.Serenity.Utils;
using WindowState = System.Windows.WindowState;

namespace Dranetia.Phoenix.UI.Util
{
    public partial class WorkspaceManager : IWorkspaceManager
    {
        #region Private Methods
        /// <summary>
        /// Builds a window context from the saved window and creates a tab window with a view model
        /// that depends on shared display mode. The saved state goes into the ShowMaximized and
        /// ShowMinimized flags instead of straight into WindowState. The window is not shown here.
        /// </summary>
        private TabWindow CreateTabWindow(ISerWindow serWindow)
        {
            WindowContext windowContext = CreateWindowContextByISerWindow(serWindow);

            TabWindow tabWindow = null;

            // Only in shared display mode is _activeTabViewModel replaced, with the new window's
            // active tab view model; otherwise that field is left as it was.
            if (_globalWindowManager.IsSharedDisplayMode)
            {
                tabWindow = _globalWindowManager.NewTabWindow<SharedDisplayTabContainerViewModel>(windowContext);

                if (tabWindow != null && tabWindow.DataContext is TabWindowViewModel twm)
                {
                    _activeTabViewModel = twm.ActiveTabViewModel;
                }
            }
            else
            {
                tabWindow = _globalWindowManager.NewTabWindow<TabContainerViewModel>(windowContext);
            }

            var window = tabWindow as Window;
            // The stored numeric state is read as WPF WindowState values, so the Maximized and
            // Minimized branches below depend on that numbering.
            var winState = (WindowState)windowContext.WindowState;

            //Set Show Maximized and Show Minimized.
            if (winState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal; //ShowMaximized will take care of maximizing window of corresponding screen.
                tabWindow.ShowMaximized = true;
                tabWindow.ShowMinimized = false;

                // Full-screen tab mode is restored only inside the maximized branch; a saved
                // window that is minimized or normal keeps the view model's default even if
                // IsFullScreenTabMode is set.
                if (tabWindow.DataContext is TabWindowViewModel vm && serWindow.IsFullScreenTabMode)
                {
                    vm.IsFullScreenTabMode = true;
                }
            }
            else if (winState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal; // ShowMinimize will take care of minimizing window of corresponding screen.
                tabWindow.ShowMaximized = false;
                tabWindow.ShowMinimized = true;
            }
            else
            {
                // Any other state, such as Normal, is applied directly and both Show flags are
                // cleared.
                window.WindowState = winState;
                tabWindow.ShowMaximized = false;
                tabWindow.ShowMinimized = false;
            }

            //Set the prime dock position - used when putting window back into elastic control.
            tabWindow.PrimeDockPosition = serWindow.DockPosition;

            return tabWindow;
        }

        /// <summary>
        /// Same as CreateTabWindow followed by Show; callers that must change the window before it
        /// appears use CreateTabWindow instead.
        /// </summary>
        private TabWindow CreateAndDisplayTabWindow(ISerWindow serWindow)
        {
            var tabWindow = CreateTabWindow(serWindow);
            tabWindow.Show();
            return tabWindow;
        }
        #endregion

        #region SaveCurrentWorkspace

        /// <summary>
        /// A guard flag, a shared display workstation, or a missing or local-admin user (without
        /// multiple sites) ends the call before anything is written to the server. Otherwise the
        /// default workspace and then the client data object are saved in order.
        /// </summary>
        public async Task SaveCurrentWorkspaceAsync()
        {
            // The flag suppresses exactly one save and is then cleared, so the next call saves
            // normally.
            if (DoNotSaveWorkspaceOnLogoutOrExit)
            {
                DoNotSaveWorkspaceOnLogoutOrExit = false;
                return;
            }

            if (_loginManager.ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplay)
            {
                // Shared display workstations save only their window through
                // SaveSharedDisplayWindow and skip the workspace save entirely.
                SaveSharedDisplayWindow();
                return;
            }

            if (_serUser == null || (_serUser.IsLocalAdmin && !_loginManager.ConfigurationModel.UseMultipleSites))
            {
                return;
            }
            // The snapshot is built through _dispatcher.InvokeAsync, so
            // GetWindowsDefinitionOfCurrentWorkspace runs on the dispatcher thread. The saves
            // after it are awaited one after another, and any exception is logged at debug level
            // and not rethrown.
            try
            {
                // only save the current workspace
                var currentWorkspace = await _dispatcher.InvokeAsync(GetWindowsDefinitionOfCurrentWorkspace);

                await SaveCurrentWorkspaceAsDefaultAsync(currentWorkspace);

                await SaveClientDataObject();

                // This tests the window manager's IsSharedDisplayMode, a separate source from the
                // configured WorkstationMode checked above.
                if (_globalWindowManager.IsSharedDisplayMode)
                {
                    DisableSharedDisplayTimer();
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        /// Reuses ActiveWorkspace, or creates one when none exists, as the unnamed default
        /// workspace holding the snapshot's windows. It swaps it into OriginalWorkspaces in place
        /// of the user's stored default and writes it to the server. A SerDataObject inherited from
        /// the old default makes this an update instead of a new object.
        /// </summary>
        private async Task SaveCurrentWorkspaceAsDefaultAsync(ISerWorkspace currentWorkspace)
        {
            // capture 'dirty' state before settings anything else in case we need to reset this for workspace saving
            var currWorkspaceIsDirty = currentWorkspace.IsDirty;

            // if we are modifying an existing workspace then use that, otherwise reate a new workspace
            if (ActiveWorkspace == null)
            {
                ActiveWorkspace = CreateWorkspace();
            }

            ActiveWorkspace.Windows = currentWorkspace.Windows;
            ActiveWorkspace.PrimeWindow = currentWorkspace.PrimeWindow;
            ActiveWorkspace.ModifiedDate = DateTime.Now;
            ActiveWorkspace.ActiveWindowId = currentWorkspace.ActiveWindowId;

            // generate new id to reset dirty flag to false
            ActiveWorkspace.Id = Guid.NewGuid();
            // Because ActiveWorkspace is reused, a named, explicitly saved workspace that was
            // active is turned into the default here: fixed name, preset 0, no shortcut, not
            // explicitly saved and not LastLoaded.
            ActiveWorkspace.Name = DranetiaCurrentWorkspaceName;
            ActiveWorkspace.WorkspacePresetIndex = 0;
            ActiveWorkspace.IsExplicitlySaved = false;
            ActiveWorkspace.LastLoaded = false;
            ActiveWorkspace.IsDirty = false;
            ActiveWorkspace.ModifiedDate = DateTime.Now;
            ActiveWorkspace.KeyboardShortcut = string.Empty;

            // On the first save the list holds only this workspace, and SerDataObject is not
            // touched, so the update-or-create choice below rests on whatever value
            // ActiveWorkspace already carries.
            if (OriginalWorkspaces is null)
            {
                OriginalWorkspaces = new List<ISerWorkspace>();
                OriginalWorkspaces.Add(ActiveWorkspace);
            }
            else
            {
                var origWs = FindDefaultWorkspaceForCurrentUser()?.SerWorkspace;

                // only the saved workspace should be loaded and saved from, not the current Workspace.
                if (origWs is null)
                {
                    OriginalWorkspaces.Add(ActiveWorkspace);
                    ActiveWorkspace.SerDataObject = null;
                }
                else
                {
                    // Replacing at the same index keeps list order: [A, D, B] with D as the
                    // default becomes [A, Active, B]. If D is not in the list (index -1), Active
                    // is appended instead.
                    var idx = OriginalWorkspaces.IndexOf(origWs);
                    if (idx >= 0)
                    {
                        OriginalWorkspaces.Remove(origWs);
                        OriginalWorkspaces.Insert(idx, ActiveWorkspace);
                    }
                    else
                    {
                        OriginalWorkspaces.Add(ActiveWorkspace);
                    }

                    // Taking the old default's SerDataObject makes the save below update the
                    // existing server object instead of adding a second default.
                    ActiveWorkspace.SerDataObject = origWs.SerDataObject;

                    // SavedFromId records the id of the workspace flagged LastLoaded; if none is
                    // flagged, SavedFromId keeps its previous value.
                    var currWs = OriginalWorkspaces.Where(ws => ws.LastLoaded)?.FirstOrDefault();
                    if (currWs != null)
                    {
                        ActiveWorkspace.SavedFromId = currWs.Id;
                    }
                }
            }

            // Tab settings are stored with the user's name here, while SaveNewWorkspace calls the
            // overload without a name on its own clone.
            ActiveWorkspace.StoreWorkspaceTabSettings(CurrentUser.Name);

            await GetStateForPlugins();

            bool result = false;
            try
            {
                if (ActiveWorkspace.SerDataObject != null)
                {
                    result = await UpdateWorkspace(ActiveWorkspace);
                }
                else
                {
                    result = await SaveNewWorkspace(ActiveWorkspace);
                }
                // On a false result, IsDirty goes back to the value captured at the start and a
                // dialog names the workspace. A too-large entity gets its own dialog, and other
                // exceptions are only logged with IsDirty left false.
                if (!result)
                {
                    // if unable to save workspace then reinstate the 'dirty' state for the current workspace
                    ActiveWorkspace.IsDirty = currWorkspaceIsDirty;
                    WorkspaceSaveFailed(ActiveWorkspace.Name);
                }
            }
            catch (EntityTooLargeException)
            {
                EntitySavedTooLarge();
            }
            catch (Exception ex) // No response from server etc
            {
                Log.WarnException(ex);
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// Sends a clone of the workspace, serialized with Json.NET, as a new data object of the
        /// workspace client type. It returns false when no data-object service is available or the
        /// add fails. EntityTooLargeException is passed up to the caller.
        /// </summary>
        private async Task<bool> SaveNewWorkspace(ISerWorkspace workspace)
        {
            // Make a copy so we do not modify the original
            workspace = (ISerWorkspace)workspace.Clone();
            bool result = false;
            var dataObjects = await _securityManager.SerSystem.GetSerDataObjectsAsync();

            // Do not want to save user specific data.
            workspace.StoreWorkspaceTabSettings();
            string resourceData = JsonConvert.SerializeObject(workspace);
            var newDataObjectRequestResource = new SerNewDataObjectRequest("com.dranetia.oc.workspace", resourceData);

            // When GetSerDataObjectsAsync returns null, nothing is sent and false is returned.
            if (newDataObjectRequestResource != null && dataObjects != null)
            {
                // A workspace with no owner that is explicitly saved becomes global; a workspace
                // with an owner, or the unnamed default (IsExplicitlySaved false), stays
                // non-global.
                if (workspace.Owner is null && workspace.IsExplicitlySaved)
                {
                    newDataObjectRequestResource.Global = true;
                }
                else
                {
                    newDataObjectRequestResource.Global = false;
                }

                newDataObjectRequestResource.ClientType = "com.dranetia.oc.workspace";

                try
                {
                    result = await dataObjects.AddDataObjectAsync(newDataObjectRequestResource);
                }
                catch (EntityTooLargeException)
                {
                    // Rethrown so the caller can show the too-large dialog; every other failure
                    // turns into false and takes the caller's save-failed path.
                    throw;
                }
                catch (Exception ex) // No response from server etc
                {
                    Log.DebugException(ex);
                    result = false;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Handles a save-as request: clears the requested shortcut elsewhere and builds an
        /// explicitly saved workspace from the current windows. It then makes that workspace
        /// active, registers it, updates the default's SavedFromId on the server and creates the
        /// new object. Being async void, the sender does not wait for any of this.
        /// </summary>
        private async void SaveAsNewWorkspace(NewWorkspaceSavingMessage newWorkspaceMessage)
        {
            // The shortcut, scope and owner from the message go to RemoveKeyboardShortcut before
            // the new workspace takes that shortcut.
            RemoveKeyboardShortcut(newWorkspaceMessage.KeyboardShortcutDisplayString, newWorkspaceMessage.IsGlobal, newWorkspaceMessage.Owner);

            var wod = GetWindowsDefinitionOfCurrentWorkspace();
            var newWorkspace = CreateWorkspace();

            newWorkspace.Id = System.Guid.NewGuid();
            newWorkspace.IsExplicitlySaved = true;
            newWorkspace.IsDirty = true;
            // LastLoaded true marks this as the workspace that SaveCurrentWorkspaceAsDefaultAsync
            // later records in the default's SavedFromId.
            newWorkspace.LastLoaded = true;
            newWorkspace.Owner = newWorkspaceMessage.Owner;
            newWorkspace.ModifiedDate = DateTime.Now;
            newWorkspace.Name = newWorkspaceMessage.Name;
            newWorkspace.KeyboardShortcut = newWorkspaceMessage.KeyboardShortcutDisplayString;
            newWorkspace.WorkspacePresetIndex = 0;
            newWorkspace.ActiveWindowId = wod.ActiveWindowId;

            if (wod != null)
            {
                newWorkspace.Windows = wod.Windows;
                newWorkspace.PrimeWindow = wod.PrimeWindow;
            }

            if (OriginalWorkspaces is null)
            {
                OriginalWorkspaces = new List<ISerWorkspace>();
            }

            ActiveWorkspace = newWorkspace;
            OriginalWorkspaces.Add(newWorkspace);
            AddWorkspace(new WorkspaceDefinitionModel(newWorkspace, CurrentUser, _securityManager.SerSystem));

            // The default is updated before the new workspace itself is saved; a failure there is
            // only logged and does not stop the save below, and only a global default raises a
            // modified event.
            var defaultWorkspaceDefinitionModel = FindDefaultWorkspaceForCurrentUser();
            if (defaultWorkspaceDefinitionModel != null)
            {
                // remember which workspace created the default workspace
                defaultWorkspaceDefinitionModel.SavedFromId = newWorkspace.Id;
                defaultWorkspaceDefinitionModel.IsDirty = true;

                var resultForSavingDefaultWorkspace = false;
                try
                {
                    resultForSavingDefaultWorkspace = await UpdateWorkspace(defaultWorkspaceDefinitionModel.SerWorkspace);
                }
                catch (Exception ex) // No response from server etc
                {
                    Log.DebugException("Error updating workspace.", ex);
                }

                if (!resultForSavingDefaultWorkspace)
                {
                    Log.Debug("Could not save default workspace");
                }
                else if (defaultWorkspaceDefinitionModel.SaveAsGlobalWorkspace)
                {
                    PushClientWorkspaceEvents(defaultWorkspaceDefinitionModel.Name, "client/workspace_modified");
                }
            }

            try
            {
                // On success, NewWorkspaceSavedMessage is sent and the awaited reload runs. Only a
                // message marked global also raises a workspace_added event.
                var result = await SaveNewWorkspace(newWorkspace);
                if (!result)
                {
                    WorkspaceSaveFailed(newWorkspace.Name);
                }
                else
                {
                    _messenger.Send(new NewWorkspaceSavedMessage(newWorkspace));

                    //reload our list of available workspaces
                    await ReloadAllDataObjects();

                    if (newWorkspaceMessage.IsGlobal)
                    {
                        PushClientWorkspaceEvents(newWorkspace.Name, "client/workspace_added");
                    }
                }
            }
            catch (EntityTooLargeException)
            {
                EntitySavedTooLarge();
            }
            catch (Exception ex) // No response from server etc
            {
                Log.WarnException(ex);
            }
        }

        /// <summary>
        /// Models added here are the ones SaveWorkspaceChangesAsync later finds by Id.
        /// </summary>
        private void AddWorkspace(WorkspaceDefinitionModel workspace) => _workspacesThreadSafe.Add(workspace);

        /// <summary>
        /// Saves an edited list of workspace definitions. It first reconciles ActiveWorkspace and
        /// creates clones for workspaces moved to another owner. Definitions with an empty Guid get
        /// ids and the current windows, and then every entry is saved in list order. A reload and a
        /// change message with null follow.
        /// </summary>
        public async Task SaveWorkspacesAsync(IList<WorkspaceDefinitionModel> workspaceDefinitionModelsToSave)
        {
            if (ActiveWorkspace != null)
            {
                // An explicitly saved active workspace that is missing from the list is treated as
                // deleted and demoted to an unnamed workspace with Guid.Empty; otherwise the
                // list's instance becomes ActiveWorkspace.
                if (ActiveWorkspace.IsExplicitlySaved)
                {
                    // Does the active workspace still exist, or has it been deleted?
                    var activeWorkspaceToChange = workspaceDefinitionModelsToSave.FirstOrDefault(t => t.Id == ActiveWorkspace.Id);
                    if (activeWorkspaceToChange is null)
                    {
                        ActiveWorkspace.Id = System.Guid.Empty;
                        ActiveWorkspace.Name = string.Empty;
                        ActiveWorkspace.IsExplicitlySaved = false;
                        ActiveWorkspace.IsDirty = false;
                        ActiveWorkspace.ModifiedDate = DateTime.Now;
                        ActiveWorkspace.KeyboardShortcut = string.Empty;
                    }
                    else
                    {
                        ActiveWorkspace = activeWorkspaceToChange.SerWorkspace;
                    }
                }
            }

            // ToList takes a snapshot because the loop appends to workspaceDefinitionModelsToSave;
            // enumerating a List<T> while adding to it throws InvalidOperationException.
            foreach (var w in workspaceDefinitionModelsToSave.ToList())
            {
                // If we are moving an existing workspace to the current user then this should create a new workspace instead.
                if (w.SerWorkspace.SerDataObject != null && w.SerWorkspace.SerDataObject.Owner != w.Owner)
                {
                    var clonedWorkspace = (ISerWorkspace)w.SerWorkspace.Clone();
                    clonedWorkspace.SerDataObject = null;
                    clonedWorkspace.Id = Guid.NewGuid();
                    clonedWorkspace.IsDirty = true;
                    WorkspaceDefinitionModel wdm = new WorkspaceDefinitionModel(clonedWorkspace, CurrentUser, _securityManager.SerSystem);
                    wdm.KeyboardShortcut = string.Empty;
                    workspaceDefinitionModelsToSave.Add(wdm);
                    AddWorkspace(wdm);
                }
            }

            // The cast requires callers to pass a List<WorkspaceDefinitionModel>; any other IList
            // implementation throws InvalidCastException. An empty Guid marks a definition not yet
            // saved.
            var newDefinitions = ((List<WorkspaceDefinitionModel>)workspaceDefinitionModelsToSave).FindAll(t => t.Id == System.Guid.Empty);
            // When there is any new definition, LastLoaded is cleared on every entry, so only the
            // new ones set below end up marked.
            if (newDefinitions != null && newDefinitions.Any())
            {
                foreach (var wdm in workspaceDefinitionModelsToSave)
                {
                    wdm.LastLoaded = false;
                }
            }

            // Each new definition gets an id, the explicit and LastLoaded flags and the current
            // windows. The same default model is appended once per new definition and ends with
            // the id of the last one in SavedFromId. The last new definition becomes
            // ActiveWorkspace.
            foreach (var newWorkspaceDefinitionModel in newDefinitions)
            {
                await GetStateForPlugins();

                newWorkspaceDefinitionModel.SerWorkspace.Id = System.Guid.NewGuid();
                newWorkspaceDefinitionModel.IsExplicitlySaved = true;
                newWorkspaceDefinitionModel.SerWorkspace.ModifiedDate = DateTime.Now;
                newWorkspaceDefinitionModel.LastLoaded = true;

                // We want to update the workspace name even if its empty so the events can be displayed in the client event history.
                newWorkspaceDefinitionModel.IsDirty = true;
                var defaultWorkspaceDefinitionModel = FindDefaultWorkspaceForCurrentUser();
                if (defaultWorkspaceDefinitionModel != null)
                {
                    defaultWorkspaceDefinitionModel.SavedFromId = newWorkspaceDefinitionModel.Id;
                    defaultWorkspaceDefinitionModel.IsDirty = true;
                    workspaceDefinitionModelsToSave.Add(defaultWorkspaceDefinitionModel);
                }

                // All windows are unattached at this point, so we need to find what was on each monitor.
                var wod = GetWindowsDefinitionOfCurrentWorkspace();
                if (wod != null)
                {
                    newWorkspaceDefinitionModel.SerWorkspace.PrimeWindow = wod.PrimeWindow;
                    newWorkspaceDefinitionModel.SerWorkspace.Windows = wod.Windows;
                    newWorkspaceDefinitionModel.SerWorkspace.ActiveWindowId = wod.ActiveWindowId;
                }

                AddWorkspace(newWorkspaceDefinitionModel);

                ActiveWorkspace = newWorkspaceDefinitionModel.SerWorkspace;
            }

            // Saves run one at a time in list order, including clones and default models appended
            // above.
            foreach (var workspaceToSave in workspaceDefinitionModelsToSave)
            {
                await SaveWorkspaceChangesAsync(workspaceToSave);
            }

            await ReloadAllDataObjects();
            _messenger.Send(new WorkspaceDefinitionChangedMessage(null)); // This causes the UI to rebind from the entire list of workspaces, which we need to do after we have done a roundtrip to dataservice
        }

        /// <summary>
        /// Fire-and-forget: callers continue before the event is sent. A failure in the user lookup
        /// or in sending is logged here.
        /// </summary>
        private async void PushClientWorkspaceEvents(string workspaceName, string situationType)
        {
            try
            {
                var u = await _securityManager.SerSystem.GetUserAsync(); // only check in the context of logged in user.
                var userName = u.UPN;
                // The event carries the workspace name, the situation type, the workstation id,
                // the user's UPN and the local time.
                var clientEvent = new SerClientWorkspaceEvent(workspaceName, situationType, _loginManager.GetWorkstationId(), userName, DateTime.Now);
                await _securityManager.Repository.Events.AddClientEvent2(clientEvent);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Same pattern as PushClientWorkspaceEvents but sends a tab event; being async void,
        /// callers continue at once, and failures are only logged at debug level.
        /// </summary>
        private async void PushClientTabEvents(string tabName, string situationType)
        {
            try
            {
                var u = await _securityManager.SerSystem.GetUserAsync(); // only check in the context of logged in user.
                var userName = u.UPN;
                var clientEvent = new SerClientTabEvent(tabName, situationType, _loginManager.GetWorkstationId(), userName, DateTime.Now);
                await _securityManager.Repository.Events.AddClientEvent2(clientEvent);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Finds the registered model by Id and does nothing when none exists. Otherwise it stamps
        /// identity fields from that model onto a fresh snapshot of the current windows and writes
        /// the snapshot to the server.
        /// </summary>
        private async Task SaveWorkspaceChangesAsync(WorkspaceDefinitionModel workspaceDefinition)
        {
            // capture 'dirty' state before settings anything else in case we need to reset this for workspace saving
            var wsDefIsDirty = workspaceDefinition.IsDirty;

            var workspaceDefinitionModel = _workspacesThreadSafe.FirstOrDefault(t => t.Id == workspaceDefinition.Id);
            var workspace = workspaceDefinitionModel?.SerWorkspace;
            if (workspace != null)
            {
                // The windows come from the current screen, not from the stored workspace: saving
                // definition B while layout X is shown stores B's id, name and data object with
                // layout X.
                var currentWorkspace = GetWindowsDefinitionOfCurrentWorkspace();
                currentWorkspace.Id = workspace.Id;
                currentWorkspace.Name = workspace.Name;
                currentWorkspace.WorkspacePresetIndex = workspace.WorkspacePresetIndex;
                currentWorkspace.IsExplicitlySaved = true;
                currentWorkspace.ModifiedDate = DateTime.Now;
                currentWorkspace.KeyboardShortcut = workspaceDefinition.KeyboardShortcut;
                currentWorkspace.SerDataObject = workspace.SerDataObject;
                currentWorkspace.LastLoaded = workspace.LastLoaded;
                currentWorkspace.IsDirty = true;
                // Shortcut and owner come from the passed definition, while id, name, preset
                // index, data object and LastLoaded come from the registered SerWorkspace.
                currentWorkspace.Owner = workspaceDefinition.Owner;
                currentWorkspace.StoreWorkspaceTabSettings();

                await GetStateForPlugins();

                // The same flag chooses update or create and later the event type: modified for an
                // existing object, added for a new one.
                var hasSerDataObject = currentWorkspace.SerDataObject != null;

                try
                {
                    var result = false;
                    if (hasSerDataObject)
                    {
                        result = await UpdateWorkspace(currentWorkspace);
                    }
                    else
                    {
                        result = await SaveNewWorkspace(currentWorkspace);
                    }

                    // On failure the model still receives the snapshot, with its dirty state
                    // restored from the value captured at the start, and a dialog names the
                    // workspace.
                    if (!result)
                    {
                        // if unable to save workspace then reinstate the 'dirty' state for the current workspace
                        currentWorkspace.IsDirty = wsDefIsDirty;
                        workspaceDefinitionModel.SerWorkspace = currentWorkspace;
                        WorkspaceSaveFailed(currentWorkspace.Name);
                    }
                    else
                    {
                        var eventType = hasSerDataObject ? "client/workspace_modified" : "client/workspace_added";

                        // Events are raised for global workspaces and for workspaces with no
                        // owner.
                        if (result && (workspaceDefinitionModel.SaveAsGlobalWorkspace || currentWorkspace.Owner is null))
                        {
                            PushClientWorkspaceEvents(workspaceDefinitionModel.Name, eventType);
                        }

                        currentWorkspace.IsDirty = false; // store these changes to the model's SerWorkspace before modifying the SerWorkspace itself.
                        workspaceDefinitionModel.SerWorkspace = currentWorkspace;
                        // The registered model is looked up again by Id and its IsDirty and
                        // LastLoaded flags are cleared after the successful save.
                        var wdm = _workspacesThreadSafe.FirstOrDefault(wsd => wsd.Id == workspaceDefinitionModel.Id);
                        if (wdm != null)
                        {
                            wdm.IsDirty = false;
                            wdm.LastLoaded = false;
                        }
                    }
                }
                catch (EntityTooLargeException)
                {
                    EntitySavedTooLarge();
                }
                catch (Exception ex) // No response from server etc
                {
                    Log.WarnException(ex);
                }
            }
        }
        /// <summary>
        /// Puts the workspace name into the localized save-failed text and shows it through the
        /// window manager; the save paths above use this for a false result.
        /// </summary>
        private void WorkspaceSaveFailed(string workspaceName)
        {
            var text = string.Format(PhoenixStrings.WorkspaceSaveFailedText, workspaceName);
            var data = new ErrorDialogViewModel(PhoenixStrings.WorkspaceSaveFailedTitle, text);
            _globalWindowManager.ShowErrorDialog(data);
        }
        /// <summary>
        /// Same pattern as WorkspaceSaveFailed with the delete title and text.
        /// </summary>
        private void WorkspaceDeleteFailed(string workspaceName)
        {
            var text = string.Format(PhoenixStrings.WorkspaceDeleteFailedText, workspaceName);
            var data = new ErrorDialogViewModel(PhoenixStrings.WorkspaceDeleteFailedTitle, text);
            _globalWindowManager.ShowErrorDialog(data);
        }
        /// <summary>
        /// Same pattern for a tab that could not be saved.
        /// </summary>
        private void TabSaveFailed(string tabName)
        {
            var text = string.Format(PhoenixStrings.TabSaveFailedText, tabName);
            var data = new ErrorDialogViewModel(PhoenixStrings.TabSaveFailedTitle, text);
            _globalWindowManager.ShowErrorDialog(data);
        }
        /// <summary>
        /// The too-large dialog uses fixed text with no entity name.
        /// </summary>
        private void EntitySavedTooLarge()
        {
            var data = new ErrorDialogViewModel(PhoenixStrings.EntityTooLargeSaveFailedTitle, PhoenixStrings.EntityTooLargeSaveFailedText);
            _globalWindowManager.ShowErrorDialog(data);
        }
        /// <summary>
        /// Same pattern for a tab that could not be deleted.
        /// </summary>
        private void TabDeleteFailed(string tabName)
        {
            var text = string.Format(PhoenixStrings.TabDeleteFailedText, tabName);
            var data = new ErrorDialogViewModel(PhoenixStrings.TabDeleteFailedTitle, text);
            _globalWindowManager.ShowErrorDialog(data);
        }
        #endregion
        
        #region Tabs Methods
        /// <summary>
        /// For each request, clears the shortcut from the first other tab that holds it in the same
        /// scope and updates that tab on the server. An empty request list returns early with no
        /// reload and no message.
        /// </summary>
        public async Task OverwriteTabShortcuts(List<OverwritePresetShortcutRequest> overwritePresetShortcutRequests, bool reloadTabsAfterSave = true, ITabDefinitionModel tabBeingSaved = null)
        {
            if (!overwritePresetShortcutRequests.Any())
            {
                return;
            }

            foreach (var overwritePresetShortcutRequest in overwritePresetShortcutRequests)
            {
                ITabDefinitionModel tab = null;
                // A personal request matches only non-global tabs whose non-empty owner equals the
                // request owner; a global request matches only global tabs; requests of any other
                // type match nothing. tabBeingSaved is always excluded.
                if (overwritePresetShortcutRequest.Type == PresetShortcutType.PersonalShortcut)
                {
                    // Only the first match is cleared, so if two tabs in the same scope share the
                    // shortcut, one keeps it.
                    tab = _tabsThreadSafe.FirstOrDefault(t => t.KeyboardShortcut == overwritePresetShortcutRequest.Shortcut && !t.SaveAsGlobalTab && !string.IsNullOrEmpty(t.Owner) && t.Owner.Equals(overwritePresetShortcutRequest.Owner) && t != tabBeingSaved);
                }
                else if (overwritePresetShortcutRequest.Type == PresetShortcutType.GlobalShortcut)
                {
                    tab = _tabsThreadSafe.FirstOrDefault(t => t.KeyboardShortcut == overwritePresetShortcutRequest.Shortcut && t.SaveAsGlobalTab && t != tabBeingSaved);
                }

                if (tab != null)
                {
                    // The shortcut is cleared locally before the update; if UpdateTab returns
                    // false or throws, the tab keeps the null shortcut and the error is only
                    // logged.
                    tab.KeyboardShortcut = null;

                    var result = false;
                    try
                    {
                        result = await UpdateTab(tab);
                    }
                    catch (Exception ex) // No response from server etc
                    {
                        Log.DebugException("Error updating tab.", ex);
                    }

                    if (result && tab.SaveAsGlobalTab)
                    {
                        // Only a successful update of a global tab raises a tab_modified event.
                        PushClientTabEvents(tab.Name, "client/tab_modified");
                    }
                }

                tab = null;
            }

            // When reloadTabsAfterSave is false, neither the reload nor TabSavedMessage happens.
            if (reloadTabsAfterSave)
            {
                await LoadTabsAndTabDefinitions(true);
                _messenger.Send(new TabSavedMessage(null));
            }
        }
        #endregion
    }
}
