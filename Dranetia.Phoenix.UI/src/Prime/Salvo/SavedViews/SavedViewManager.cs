/*
 * Sends saved tabs and workspaces to other workstations and receives them on this one, using
 * client-push events. LaunchViews groups the chosen destinations by system id, publishes one
 * launch message per group and returns a map from each system id to its request id.
 * HandleClientPushEvent parses an incoming launch message and keeps only the destinations that
 * match this workstation and a connected system. It sends an IN_PROGRESS acknowledgement for each
 * of them, then passes tabs and workspaces to HandleTabsSentToUs and HandleWorkspaceSentToUs.
 * Those either accept at once or show a confirmation dialog; the dialog's commands answer through
 * SendClientPushAck, and replies from other clients reach the LaunchReplyWaiter through
 * HandleClientPushAckEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.ClientPush;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using WindowState = System.Windows.WindowState;

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViews
{
    /// <summary>
    /// The publisher, workspace manager and security manager go to ClientPushManager through the
    /// base constructor. This class then uses them as EventPublisher, WorkspaceManager and
    /// SecurityManager.
    /// </summary>
    public class SavedViewManager : ClientPushManager, ISavedViewManager, IClientPushManager
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ILoginManager _loginManager;
        private readonly LaunchReplyWaiter _launchReplyWaiter;
        private readonly ISendToHelper _sendToHelper;
        /// <summary>
        /// Backing field for HasLaunchRemoteViewsPermissions. It is reset to false on login and set
        /// again when the permission query returns.
        /// </summary>
        private bool _hasLaunchTabsPermissions;
        private readonly IDispatcher _dispatcher;
        private readonly IMonitorManager _monitorManager;
        private readonly ISchedulerFactory _schedulerFactory;
        /// <summary>
        /// Delays the monitor-layout refresh that HandleClientPushEvent requests for each handled
        /// destination.
        /// </summary>
        private readonly IActionDelayer _updateMonitorDelayer;

        public SavedViewManager(ISecurityManager securityManager, IWorkspaceManager workspaceManager, IGlobalWindowManager globalWindowManager, ILoginManager loginManager, ISendToHelper sendToHelper, LaunchReplyWaiter launchReplyWaiter, IClientPushEventPublisher eventPublisher, IDispatcher dispatcher, IMonitorManager monitorManager, ISchedulerFactory schedulerFactory) : base(eventPublisher, workspaceManager, securityManager)
        {
            _loginManager = loginManager;
            _globalWindowManager = globalWindowManager;
            _sendToHelper = sendToHelper;
            _launchReplyWaiter = launchReplyWaiter;
            _dispatcher = dispatcher;
            _monitorManager = monitorManager;
            _schedulerFactory = schedulerFactory;
            // The delay is 1000 ms. The two boolean flags are passed to the scheduler factory as
            // they stand.
            _updateMonitorDelayer = _schedulerFactory.GetActionDelayer(TimeSpan.FromMilliseconds(1000), false, true);
        }

        /// <summary>
        /// Launch the saved views
        /// </summary>
        /// <param name="tabs">list of saved tabs</param>
        /// <param name="workspaces">list of saved workspaces</param>
        /// <param name="destinations">list of destinations to send the saved views to</param>
        /// <param name="forceAcceptance">whether or not the destination will accept incoming</param>
        /// <param name="statusAcceptor">the LaunchReplyStatus acceptor. Can be null if you don't want the replies all together</param>
        /// <returns></returns>
        public async Task<Dictionary<string, Guid>> LaunchViews(IList<ISerTab> tabs,
            IList<ISerWorkspace> workspaces, IList<ISerDestination> destinations, bool forceAcceptance, IHandlesLaunchReplyStatus statusAcceptor)
        {
            // The sender's FriendlyName is passed into every SerLaunchViews built below.
            var currentUserName = (await SecurityManager.SerSystem.GetUserAsync()).FriendlyName;
            var requestIdToSystemId = new Dictionary<string, Guid>();
            var taskList = new List<Task>();
            // Builds one SerLaunchViews per distinct destination SystemId, and each one carries
            // all the tabs and workspaces. If grouping throws, the list is empty, so nothing is
            // published and an empty map is returned.
            var launchViewsList = CreateLaunchViews(tabs, workspaces, destinations, currentUserName, forceAcceptance);
            foreach (var launchViews in launchViewsList)
            {
                // Each group gets a new request id. Acknowledgements from receivers carry this id
                // back.
                var requestId = Guid.NewGuid();
                // All destinations in a group share a SystemId, so the first one names the group.
                // For example, destinations on systems A, A and B give two groups and two map
                // entries, A→id1 and B→id2.
                var systemId = launchViews.ViewsToDestinations?.DestinationList?.FirstOrDefault()?.SystemId;
                // The group of destinations with a null or empty SystemId is still published, but
                // it gets no entry in the returned map.
                if (!string.IsNullOrEmpty(systemId))
                {
                    // GroupBy yields distinct keys, so Add meets each system id only once.
                    requestIdToSystemId.Add(systemId, requestId);
                }
                // The publish task is collected rather than awaited, so the id map can be returned
                // before any acknowledgement arrives. statusAcceptor may be null.
                taskList.Add(EventPublisher.PublishWithAckWait(launchViews, DataType.JSON, requestId, statusAcceptor, systemId));
            }

            // Only the name of the first workspace and the first tab is recorded in the sent
            // event. These events are recorded once per launch, not once per destination group.
            if (workspaces.Count != 0)
            {
                PushClientSavedViewEvents(workspaces.First().Name, "Workspace", forceAcceptance,
                    "client/saved_view_sent");
            }

            if (tabs.Count != 0)
            {
                PushClientSavedViewEvents(tabs.First().Name, "Tab", forceAcceptance,
                    "client/saved_view_sent");
            }
#pragma warning disable 4014
            // The publish tasks are combined and run in the background via RunAsync. Warning 4014
            // is suppressed because the combined task is not awaited here.
            Task.WhenAll(taskList.ToArray()).RunAsync();
#pragma warning restore 4014

            // Keys are destination system ids and values are the request ids used to publish to
            // them.
            return requestIdToSystemId;
        }

        /// <summary>
        /// Handle an event that is pushed from server. Handles tabs and workspaces
        /// </summary>
        /// <param name="evnt">the ISerEvent </param>
        /// <returns></returns>
        public override async Task<bool> HandleClientPushEvent(ISerEvent evnt)
        {
            try
            {
                // Only system/client_push situations are handled here, and any other situation
                // returns false.
                if (!evnt.Situation_Type.Equals("system/client_push"))
                {
                    Log.Debug("Not a client push event.");
                    return false;
                }

                // If client_id is missing, the null-coalescing makes the check false, so events
                // from any other client id are rejected.
                var clientId = evnt.Properties?["client_id"]?.ToString();
                if (!(clientId?.Equals(SerLaunchViews.ClientId) ?? false))
                {
                    return false;
                }

                // A request id is required because every acknowledgement below is keyed by it.
                if (!evnt.TryGetRequestId(out var requestId))
                {
                    return false;
                }

                // If the payload data type is absent, the try-get fails and the event passes. Only
                // an explicitly non-JSON type is rejected.
                if (evnt.TryGetPayloadDataType(out var dataType) &&
                    dataType != DataType.JSON)
                {
                    return false;
                }

                // The data is parsed into the same SerLaunchViews shape that LaunchViews
                // publishes.
                var data = evnt.Properties?["data"]?.ToString();
                var launchViews = SerLaunchViews.ParseData(data);
                var viewsToDestinations = launchViews.ViewsToDestinations;
                var allDestinations = viewsToDestinations.DestinationList;
                var workspaces = viewsToDestinations.WorkspaceSourceList;
                var tabs = viewsToDestinations.TabSourceList;

                IList<ISerDestination> myDestinations = null;
                if (allDestinations != null)
                {
                    // Filter invalid destinations
                    var workstationID = _loginManager.GetWorkstationId();
                    // These are the system ids of the sites this client is connected to at this
                    // moment.
                    var systemIDs = SecurityManager.Repository.ConnectionStore.GetConnectedSites()
                        .Select(site => site.SystemId).ToList();
                    // A destination belongs to this client when it is a WORKSTATION, its uuid
                    // equals this workstation id, and its SystemId is empty or connected. For
                    // example, workstation W connected to S1 keeps (WORKSTATION, W, S1) and
                    // (WORKSTATION, W, empty) but drops (WORKSTATION, W, S2).
                    myDestinations = allDestinations
                        .Where(d => d.DestinationType == DestinationTypeEnum.WORKSTATION &&
                                    string.Equals(d.DestinationUuid, workstationID) &&
                                    (string.IsNullOrEmpty(d.SystemId) || systemIDs.Contains(d.SystemId))).ToList();
                }
                else
                {
                    Log.Warn("Client push event was sent with no destinations.");
                }

                // When no destination matches, the event is not for this workstation. It still
                // counts as handled, and no acknowledgement is sent.
                if (myDestinations.Count == 0)
                {
                    // Logs the system ids the event was addressed to.
                    Log.Debug(string.Join(",", allDestinations.Select(d => d.SystemId)) ?? string.Empty);
                    return true;
                }

                // Handle force acceptance if shared display mode is enabled
                var forceAcceptance = launchViews.ForceAcceptance || _globalWindowManager.IsSharedDisplayMode;

#pragma warning disable IDE0068 // Use recommended dispose pattern - sequential IAsyncEnumerator usage
                // Destinations are processed one at a time. For each one, the IN_PROGRESS ack and
                // the received events come first, then the workspace and tab handlers.
                foreach (var destination in myDestinations)
                {
                    // send an inprogress reply immediately
                    try
                    {
                        // The ack is sent before any dialog so the sender learns the request
                        // arrived. If it throws, the method returns false and the remaining
                        // destinations are skipped.
                        await SendClientPushAck(requestId,
                            LaunchReplyStatus.IN_PROGRESS,
                            destination).ConfigureAwait(false);
                        // The received events are recorded once per matching destination, with
                        // only the first name of each kind.
                        if (workspaces.Count != 0)
                        {
                            PushClientSavedViewEvents(workspaces.FirstOrDefault()?.Name, "Workspace", forceAcceptance,
                                "client/saved_view_received");
                        }

                        if (tabs.Count != 0)
                        {
                            PushClientSavedViewEvents(tabs.FirstOrDefault()?.Name, "Tab", forceAcceptance,
                                "client/saved_view_received");
                        }

                    }
                    catch (Exception e)
                    {
                        Log.DebugException("Error sending ACK", e);
                        return false;
                    }

                    // isSet records whether this destination got a workspace or tabs. If it got
                    // neither, the loop ends after this destination with false.
                    var isSet = false;
                    if (launchViews.ViewsToDestinations.WorkspaceSourceList != null &&
                        launchViews.ViewsToDestinations.WorkspaceSourceList.Any())
                    {
                        // currently we support receiving one workspace so we'll take the first one
                        isSet = true;
                        // Only the first workspace is used. The async void handler is queued
                        // through the dispatcher, so this method does not wait for the user's
                        // answer.
                        var workspace = launchViews.ViewsToDestinations.WorkspaceSourceList.First();
                        _dispatcher.Dispatch(() =>
                        {
                            HandleWorkspaceSentToUs(workspace, launchViews.OriginatorsName, forceAcceptance,
                                requestId, destination);
                        });
                    }

                    // handle incoming tab
                    if (launchViews.ViewsToDestinations.TabSourceList != null &&
                        launchViews.ViewsToDestinations.TabSourceList.Any())
                    {
                        isSet = true;
                        // Tabs are handled by a direct call, not through the dispatcher as the
                        // workspace is. All tabs in the list go together as one request.
                        HandleTabsSentToUs(launchViews.ViewsToDestinations.TabSourceList, launchViews.OriginatorsName,
                            forceAcceptance, requestId, destination);
                    }

                    // Each destination asks for a layout refresh through the delayer instead of
                    // sending the message at once.
                    _updateMonitorDelayer.Execute(() => Messenger.Send(new UpdateMonitorsLayoutMessage()));

                    if (!isSet)
                    {
                        Log.Debug(
                            $"This PC is a destination for the event but it contains no workspace(s) or tab(s).");
                        return false;
                    }
                }
#pragma warning restore IDE0068 // Use recommended dispose pattern
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed parse, is logged and the event is reported as
                // not handled.
                Log.DebugException(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// Push the client_saved_view event to the server
        /// </summary>
        /// <param name="savedViewName"></param>
        /// <param name="savedViewType"></param>
        /// <param name="forceAcceptance"></param>
        /// <param name="situation"></param>
        private async void PushClientSavedViewEvents(string savedViewName, string savedViewType, bool forceAcceptance,
            string situation, string monitorNumber = null)
        {
            // Callers do not await this async void method. The event records the user's UPN, this
            // workstation id and the local time.
            var upn = (await SecurityManager.SerSystem.GetUserAsync()).UPN;

            var eventModel = new SerClientSavedViewEvent(savedViewName, savedViewType, forceAcceptance, situation, _loginManager.GetWorkstationId(), upn, DateTime.Now);

            try
            {
                // A failure to record the event is only logged and does not reach the code that
                // triggered it.
                await Repository.Events.AddClientEvent2(eventModel);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Passes acknowledgements from receivers to the LaunchReplyWaiter, keyed by request id.
        /// Other situations return false.
        /// </summary>
        public bool HandleClientPushAckEvent(ISerEvent evnt)
        {
            if (!evnt.Situation_Type.Equals("system/client_push_ack"))
                return false;

            if (!evnt.TryGetRequestId(out var requestId))
            {
                Log.Warn("Could not get request id from event. This should never happen.");
                return false;
            }

            // The reply is null when the data cannot be parsed, and it is passed to the waiter as
            // it is.
            var launchResponse = GetLaunchReply(evnt);
            _launchReplyWaiter.ReceivedReply(requestId, launchResponse);
            return true;
        }

        private ISerLaunchReply GetLaunchReply(ISerEvent evnt)
        {
            var launchResponse = SerLaunchReply.ParseData(evnt.Properties["data"]?.ToString());
            if (launchResponse == null)
            {
                Log.Debug("Bad launch reply");
            }

            return launchResponse;
        }
        
        /// <summary>
        /// Records a SerLaunchReply with the given status for requestId. The result is the
        /// repository's answer to adding the event.
        /// </summary>
        private async Task<bool> SendClientPushAck(Guid requestId, LaunchReplyStatus launchReplyStatus, ISerDestination destination = null)
        {
            var owner = (await SecurityManager.SerSystem.GetUserAsync()).Name;

            // With no destination given, the reply names a WORKSTATION destination with this
            // workstation's id.
            if (destination == null)
            {
                destination = new SerDestination()
                {
                    DestinationType = DestinationTypeEnum.WORKSTATION,
                    DestinationUuid = _loginManager.GetWorkstationId()
                };
            }

            var launchReply = new SerLaunchReply()
            {
                RequestId = requestId.ToString(),
                Destination = destination,
                Status = launchReplyStatus
            };
            // The event carries SerLaunchViews.ClientId, the same id HandleClientPushEvent checks
            // on incoming pushes.
            var newClientPushAckEvent = new SerNewClientPushAckEvent(launchReply, _loginManager.GetWorkstationId(), owner,
                requestId, DateTime.Now, SerLaunchViews.ClientId);

            Log.DebugFormat("Adding client push Ack for request {0}", requestId);
            return await Repository.Events.AddClientEvent2(newClientPushAckEvent);
        }

        private void HandleTabsSentToUs(IList<ISerTab> tabsList, string originatorsName, bool forceAcceptance, Guid requestId, ISerDestination destination = null)
        {
            // In shared display mode, nothing happens while the active tab view model is missing
            // or still loading. The sender then has only the IN_PROGRESS ack from the caller.
            var isLoaded = WorkspaceManager.GetActiveTabViewModel()?.IsFinishedLoading ?? false;
            if (_globalWindowManager.IsSharedDisplayMode && !isLoaded)
            {
                // during startup of DD this can happen in the scenario that the monitors
                // haven't been restored yet. DD handles scenarios once the monitors are restored
                return;
            }

            int? monitorNumber = null;
            // A missing or non-numeric MonitorId leaves monitorNumber null, and the tabs then go
            // to the active tab container.
            if (int.TryParse(destination?.MonitorId, out int monitorNum))
            {
                monitorNumber = monitorNum;
            }

            // Shared-display windows are tidied before a target container is chosen.
            CheckForMultipleWindowsInAMonitor();

            // The accept path sends the ACCEPTED ack and the accepted event first. If that fails,
            // the error is logged and the tabs are still opened.
            var acceptTabCommand = new StrongActionRelayCommand(async () =>
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.ACCEPTED, destination);
                    PushClientSavedViewEvents(tabsList.FirstOrDefault()?.Name, "Tab", forceAcceptance, "client/saved_view_accepted");
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending ACK", e);
                }

                Rect? windowRect = null;
                TabContainerViewModelBase tabContainerViewModel = null;
                // A monitor number selects that monitor's container. If the container is missing,
                // the monitor's rectangle is used to place a new window instead.
                if (monitorNumber.HasValue)
                {
                    tabContainerViewModel = _monitorManager.LocalMonitorService.GetTabContainerViewModelForMonitorNumber(monitorNumber);
                    // gets here if monitor is missing
                    if (tabContainerViewModel == null)
                    {
                        windowRect = _monitorManager.LocalMonitorService.GetRectForMonitorNumber(monitorNumber);
                    }
                }
                else
                {
                    // Without a monitor number, the active container is used, chosen according to
                    // shared display mode.
                    tabContainerViewModel = _globalWindowManager.GetActiveTabContainerViewModel(_globalWindowManager.IsSharedDisplayMode);
                }

                if (tabContainerViewModel != null)
                {
                    var tabDefinitionsList = _sendToHelper.WrapSerTabsInTabDefinitionModels(tabsList);

                    _dispatcher.Dispatch(() =>
                    {
                        foreach (var tabDefModel in tabDefinitionsList)
                        {
                            // Each tab is marked as remote controlled before the container's
                            // NewTabCommand creates it, and the loop is run through the
                            // dispatcher.
                            tabDefModel.IsRemoteControlled = true;
                            tabContainerViewModel.NewTabCommand.Execute(tabDefModel);
                        }
                    });
                }
                else
                {
                    // With no container, a new tab window is opened at windowRect. windowRect is
                    // null when no monitor number was given.
                    WorkspaceManager.OpenNewTabWindow(tabsList, windowRect, true, LaunchContentSourceTriggerType.SAVED_VIEW_LAUNCHER);
                }
            });

            // Deny only sends DENIED, and nothing is opened.
            var denyCommand = new StrongActionRelayCommand(async () =>
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.DENIED, destination);
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending ACK", e);
                }
            });

            // ERROR is sent when the configured monitor for the request has no matching screen.
            ICommand errorStatusCommand = new AsyncDelegateCommand(async () =>
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.ERROR, destination);
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending error status", e);
                }
            });

            // check if force acceptance or monitor exists
            var monitorAcceptsAllIncoming = false;
            // Only a monitor number with a stored configuration is checked. Otherwise acceptance
            // is decided by the force flag or the dialog.
            if (monitorNumber != null)
            {
                var monitorConfig = _monitorManager.LocalMonitorService.GetMonitorConfigForMonitorNumber(monitorNumber);
                if (monitorConfig != null)
                {
                    // If the monitor is configured to accept all incoming video, the dialog is
                    // skipped as with forced acceptance.
                    monitorAcceptsAllIncoming = monitorConfig.AcceptAllIncomingVideo;
                    // does screen exist?
                    if (!Screen.AllScreens.Any(s => s.Bounds.Contains((int)monitorConfig.TopLeft.X, (int)monitorConfig.TopLeft.Y)))
                    {
                        Log.Debug($"Monitor not available for {monitorNumber}. Rejecting request.");
                        errorStatusCommand.Execute(null);
                        return;
                    }
                }
            }

            if (forceAcceptance || monitorAcceptsAllIncoming)
            {
                // behave as though the login user clicked "accept"
                acceptTabCommand.Execute(null);
                return;
            }

            // The plural title and text are used for more than one tab, and the plural text also
            // gets the count. For example, 3 tabs format AcceptIncomingTabsText with the
            // originator's name and 3.
            var dialogTitle = tabsList.Count > 1
                ? PhoenixStrings.AcceptIncomingTabsTitle
                : PhoenixStrings.AcceptIncomingTabTitle;
            var dialogMessage = tabsList.Count > 1
                ? string.Format(PhoenixStrings.AcceptIncomingTabsText, originatorsName, tabsList.Count)
                : string.Format(PhoenixStrings.AcceptIncomingTabText, originatorsName);

            // Only the dialog's commands answer the request. Until the user chooses, the sender
            // has only the IN_PROGRESS ack.
            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(dialogTitle, dialogMessage,
                new DialogButtonCancel(PhoenixStrings.DenyButtontext, denyCommand),
                new DialogButtonModel(PhoenixStrings.AcceptButtonText, acceptTabCommand)));
        }

        /// <summary>
        /// In shared display mode, each screen holding more than one TabWindow has its selected
        /// extra windows closed and its first window maximized.
        /// </summary>
        private void CheckForMultipleWindowsInAMonitor()
        {
            if (!_globalWindowManager.IsSharedDisplayMode)
            {
                // Not applicable to non-DD
                return;
            }

            _dispatcher.Dispatch(() =>
            {
                // If we have more than 1 window open per monitor in shared display mode, clean up the windows
                foreach (var screen in Screen.AllScreens)
                {
                    // A window belongs to this screen when the bounds of its own screen lie inside
                    // this screen's bounds.
                    List<TabWindow> tabWindows = _globalWindowManager.GetOpenedWindows<TabWindow>()
                        .Where(t => screen.Bounds.Contains(t.GetScreen().Screen.Bounds)).ToList();
                    if (tabWindows.Count() > 1)
                    {
                        // We have more than 1. In shared display, the first TabWindow in the global list represents the "default" tab on that monitor.
                        // If its not the first in the list, find a window to close.
                        var windowsThatDontContainCenterOfMonitor = tabWindows
                            .Where(
                                t =>
                                    !t.GetWindowRect().Contains(t.Left, t.Top) &&
                                    !(t.WindowState == WindowState.Minimized)).ToList();
                        // If the filter selects no window, every window after the first is closed
                        // instead. For example, three windows with none selected means the second
                        // and third close.
                        if (!windowsThatDontContainCenterOfMonitor.Any())
                        {
                            windowsThatDontContainCenterOfMonitor = tabWindows.Skip(1).ToList();
                        }

                        foreach (var tabWindow in windowsThatDontContainCenterOfMonitor)
                        {
                            // Only windows backed by a SharedDisplayTabContainerViewModel are
                            // closed, and the flag is set on that view model before CloseWindow.
                            SharedDisplayTabContainerViewModel vm = tabWindow.ViewModel?.TabCVM as SharedDisplayTabContainerViewModel;
                            if (vm != null)
                            {
                                vm.ShouldSharedDisplayTabClose = true;
                                _globalWindowManager.CloseWindow(tabWindow);
                            }
                        }

                        // The first window in the list is maximized when it is minimized or
                        // normal.
                        var window = tabWindows.First();
                        if (window.WindowState != WindowState.Maximized &&
                            (window.WindowState == WindowState.Minimized || window.WindowState == WindowState.Normal))
                        {
                            SystemCommands.MaximizeWindow(window);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Handles the workspace sent to us.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="originatorsName">Name of the originators.</param>
        private async void HandleWorkspaceSentToUs(ISerWorkspace workspace, string originatorsName,
            bool forceAcceptance, Guid requestId, ISerDestination destination = null)
        {
            // Add current user name for workspace provenance
            var currentUserName = (await SecurityManager.SerSystem.GetUserAsync()).Name;
            // In shared display mode, another IN_PROGRESS ack is sent here. A failure is only
            // logged.
            if (_globalWindowManager.IsSharedDisplayMode)
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.IN_PROGRESS, destination);
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending ACK", e);
                }
            }

            // The temporary name is built from the current time. It appears in the dialog text and
            // is the name under which accept saves the current workspace.
            var tempWSname = string.Format(PhoenixStrings.TempWorkspaceName, DateTime.Now);
            ICommand acceptWorkspaceCommand = new StrongActionRelayCommand(async _ =>
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.ACCEPTED, destination);
                    PushClientSavedViewEvents(workspace.Name, "Workspace", forceAcceptance,
                        "client/saved_view_accepted");

                    // Accept first sends a message to save the current workspace under the
                    // temporary name with this user's name, then loads the received workspace.
                    Messenger.Send(new NewWorkspaceSavingMessage(tempWSname, currentUserName, null, false));
                    await WorkspaceManager.LoadWorkspace(workspace, false, true);
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending ACK", e);
                }
            });

            // Don't lose user created workspaces without a good reason
            ICommand loadAndReplaceWorkspaceCommand = new StrongActionRelayCommand(async _ =>
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.ACCEPTED, destination);
                    PushClientSavedViewEvents(workspace.Name, "Workspace", forceAcceptance,
                        "client/saved_view_accepted");
                    // Replace loads the received workspace without the save message, so the
                    // current workspace is not kept under the temporary name.
                    await WorkspaceManager.LoadWorkspace(workspace, false, true);
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending ACK", e);
                }
            });

            ICommand denyCommand = new StrongActionRelayCommand(async () =>
            {
                try
                {
                    await SendClientPushAck(requestId, LaunchReplyStatus.DENIED, destination);
                }
                catch (Exception e)
                {
                    Log.DebugException("Error sending ACK", e);
                }
            });

            // Forced acceptance takes the accept path, including the save of the current
            // workspace.
            if (forceAcceptance) // you behave as though user said "yes"
                acceptWorkspaceCommand.Execute(null);
            else
            {
                var confirmationDiaText = string.Format(PhoenixStrings.AcceptIncomingWorkspaceText, originatorsName,tempWSname);
                // The dialog offers three choices: Replace, Deny (the cancel button) and Accept.
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.AcceptIncomingWorkspaceTitle,
                    confirmationDiaText,
                    new DialogButtonModel(PhoenixStrings.ReplaceButtonText, loadAndReplaceWorkspaceCommand),
                    new DialogButtonCancel(PhoenixStrings.DenyButtontext, denyCommand),
                    new DialogButtonModel(PhoenixStrings.AcceptButtonText, acceptWorkspaceCommand)));
            }
        }

        /// <summary>
        /// True when the repository allows this user to add client events, which sending views
        /// requires.
        /// </summary>
        public bool HasLaunchRemoteViewsPermissions
        {
            get { return _hasLaunchTabsPermissions; }
            set
            {
                _hasLaunchTabsPermissions = value;
                // Change notification is raised on every set, even when the value is the same.
                NotifyPropertyChanged(nameof(HasLaunchRemoteViewsPermissions));
            }
        }

        protected override void OnUserLoggedIn(UserLoginMessage msg)
        {
            base.OnUserLoggedIn(msg);
            // The flag is reset on login so no launch permission is shown until the background
            // query answers. The query is not awaited.
            HasLaunchRemoteViewsPermissions = false;

            #pragma warning disable 4014
            SetHasLaunchRemoteViewsPermissions().RunAsync();
            #pragma warning restore 4014
        }

        protected override async Task SystemConnectionsChanged(IList<SystemConnectionChangedMessage> msgs)
        {
            // Do any updates of Connected property on this tab container before base call
            await SetHasLaunchRemoteViewsPermissions();

            // The permission is refreshed before the base class processes the connection changes.
            await base.SystemConnectionsChanged(msgs);
        }

        private async Task SetHasLaunchRemoteViewsPermissions()
        {
            // The value is the repository's answer to whether client events may be added, queried
            // with a null argument.
            HasLaunchRemoteViewsPermissions = await Repository.Events.HasAddClientEventPermission(null);
        }

        private IList<SerLaunchViews> CreateLaunchViews(IList<ISerTab> tabs,
            IList<ISerWorkspace> workspaces, IList<ISerDestination> destinations, string currentUserName, bool forceAcceptance)
        {
            var launchViewsList = new List<SerLaunchViews>();
            try
            {
                // Group destinations by systemid
                launchViewsList = destinations.GroupBy(dest => dest.SystemId)
                    .Select(group => new SerLaunchViews(tabs, workspaces, group.ToList(),
                        currentUserName, forceAcceptance)).ToList();
            }
            catch (Exception ex)
            {
                // After a failure, the empty list created above is returned.
                Log.DebugException(ex);
            }

            return launchViewsList;
        }
    }
}
