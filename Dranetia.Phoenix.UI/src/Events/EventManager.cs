/*
 * Receives events from every connected system through one web socket per system, drops stale
 * acknowledged re-notifications, and routes each remaining event to the UI. Routing goes through
 * messenger messages or direct calls on the saved view, collaboration tab, bookmark, monitor and
 * monitor wall managers. Sockets are created, replaced and disposed as the base class reports
 * connection changes and user logoff, and each socket calls back into this class when it connects
 * or receives an event. On connection, the events missed since the workstation's last logoff are
 * fetched and fed through the same HandleEvent path, and the logoff time is then saved. A single
 * flag is cleared on logoff and recomputed on connection changes, and it gates all three entry
 * points, so no data is accepted while no site is connected or the user is leaving.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Alerts;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Playback.Clips;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViews;
using Dranetia.Phoenix.UI.Tab.CollabTab;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using Newtonsoft.Json;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Events
{
    /// <summary>
    /// Implements the socket callbacks itself, so every socket it creates reports back to this same
    /// instance; HandleEvent is public and can also be called directly with a single event.
    /// </summary>
    public class EventManager : SeManagerBase, IEventManager, IWebSocketManagerCallbacks
    {
        private readonly ISecurityManager _securityManager;
        private readonly ISavedViewManager _savedViewManager;
        private readonly ICollabTabManager _collabTabManager;
        /// <summary>
        /// One socket manager per connected system, keyed by the address:port string from
        /// GetWebSocketKey; entries are added, replaced or removed during connection-change
        /// handling, and all are disposed and cleared on logoff.
        /// </summary>
        private readonly ConcurrentDictionary<string, WebSocketManager> _webSocketManagers;
        private readonly IWorkstationDataRepository _workstationDataRepository;
        private readonly IBookmarkManager _bookmarkManager;
        private readonly IMonitorManager _monitorManager;
        private readonly ILoginManager _loginManager;
        private readonly IMonitorWallManager _monitorWallManager;
        /// <summary>
        /// Read by WebSocketConnectionEstablished, WebSocketEventReceived and the backlog loop; it
        /// starts true, becomes false on logoff, and after each connection change equals whether
        /// any site is connected.
        /// </summary>
        private bool _allowNewData = true;

        /// <summary>
        /// Property keys that TryToHandleEventAsMonitorUpdate reads from the event's Properties map
        /// to identify the monitor, its name and, for cell events, the cell index.
        /// </summary>
        private static readonly string MONITOR_ID_KEY = "monitor_id";
        private static readonly string MONITOR_NAME_KEY = "monitor_name";
        private static readonly string MONITOR_CELL_INDEX_KEY = "monitor_cell_index";

        /// <summary>
        /// Ack states shared by IgnoreEvent and IsEventNotificationRelevant; an event with any of
        /// these states counts as acknowledged in both places.
        /// </summary>
        private static readonly string[] ACKED_STATES = { "auto_acked", "acked", "silenced" };
        /// <summary>
        /// Monitor and monitor wall situations that IgnoreEvent drops only when they also carry one
        /// of the ACKED_STATES; the same situations with any other ack state are processed
        /// normally.
        /// </summary>
        private static readonly string[] IGNORED_ACKED_SITUATIONS =
        {
            "admin/monitorwall_added",
            "admin/monitorwall_modified",
            "admin/monitorwall_removed",
            "admin/monitor_added",
            "admin/monitor_modified",
            "admin/monitor_removed",
            "admin/monitor_cell_modified"
        };

        /// <summary>
        /// Situations checked last in the routing chain and forwarded as a
        /// SituationModifiedMessage.
        /// </summary>
        private static readonly ReadOnlyCollection<string> SITUATION_ADDED_UPDATED_DELETED =
            new ReadOnlyCollection<string>(new List<string>
            {
                "admin/situation_added",
                "admin/situation_modified",
                "admin/situation_removed"
            });
        /// <summary>
        /// Held as a HashSet, so the Contains check in TryToHandleEventAsDeviceAssignedUnassigned
        /// is a set lookup.
        /// </summary>
        private static readonly IReadOnlyCollection<string> DEVICE_ASSIGN_CHANGE_SITUATIONS = new HashSet<string>
        {
            "admin/device_assigned", "admin/device_unassigned"
        };

        /// <summary>
        /// Only stores its dependencies and creates an empty socket map; no socket exists until a
        /// connected system is reported through SystemConnectionsChanged.
        /// </summary>
        public EventManager(ISecurityManager securityManager, ISavedViewManager savedViewManager, ICollabTabManager collabTabManager, IWorkstationDataRepository workstationDataRepository,
            IBookmarkManager bookmarkManager, IMonitorManager monitorManager, ILoginManager loginManager, IMessenger messenger, IMonitorWallManager monitorWallManager)
            : base(securityManager, messenger)
        {
            this._securityManager = securityManager;
            this._savedViewManager = savedViewManager;
            this._collabTabManager = collabTabManager;
            this._workstationDataRepository = workstationDataRepository;
            this._bookmarkManager = bookmarkManager;
            this._monitorManager = monitorManager;
            this._loginManager = loginManager;
            this._monitorWallManager = monitorWallManager;
            this._webSocketManagers = new ConcurrentDictionary<string, WebSocketManager>();
        }

        /// <summary>
        /// Adds no behaviour of its own; sockets are opened when connected systems are reported,
        /// not at login.
        /// </summary>
        protected override void OnUserLoggedIn(UserLoginMessage msg)
        {
            base.OnUserLoggedIn(msg);
        }

        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);

            // we must wait until alerts history finishes loading
            // otherwise, it will get filled by alert messages later when
            // the alert manager will process events
            this._allowNewData = false;

            // clean-up
            foreach (var webSocketManager in this._webSocketManagers.Values)
            {
                // Each socket is disabled before it is disposed.
                webSocketManager.Enabled = false;
                webSocketManager.Dispose();
            }
            // The map is emptied so a later login rebuilds sockets from fresh connection messages;
            // the flag set above stays false until the next connection change recomputes it.
            this._webSocketManagers.Clear();
        }

        // called by the base class when there are changes in the list of connected systems
        protected override Task SystemConnectionsChanged(IList<SystemConnectionChangedMessage> msgs)
        {
            // Recomputed from the connection store before the messages are applied. For example,
            // if the only connected site disconnects, the flag becomes false and incoming socket
            // events are dropped until some site connects again.
            this._allowNewData = this.Repository.ConnectionStore.GetConnectedSites().Any();

            foreach( var msg in msgs )
            {
                // A message with both systems set is treated only as a connection, and a message
                // with neither is skipped.
                if (msg.ConnectedSystem != null)
                    this.AddWebSocket(msg.ConnectedSystem);
                else if (msg.DisconnectedSystem != null)
                    this.RemoveWebSocket(msg.DisconnectedSystem);
            }

            // The base implementation runs after the local sockets have been added or removed.
            return base.SystemConnectionsChanged(msgs);
        }

        private void AddWebSocket(SystemModel systemModel)
        {
            // Without a system model, or when the security repository cannot resolve it to a
            // system object, no socket is created and the map is unchanged.
            if (systemModel == null)
                return;

            var serSystem = this._securityManager.Repository.GetSystem(systemModel);

            if (serSystem == null)
                return;

            // The socket gets this instance as its only callback target and is enabled before it
            // is stored in the map.
            WebSocketManager webSocket = new WebSocketManager(serSystem, new List<IWebSocketManagerCallbacks>() { this });
            webSocket.Enabled = true;

            var key = this.GetWebSocketKey(systemModel);
            // If a socket for the same address and port already exists, it is disposed and
            // replaced by the new one; otherwise the new one is added.
            this._webSocketManagers.AddOrUpdate(key, webSocket, (k, oldValue) => 
            {
                oldValue.Dispose();
                return webSocket;
            });   
        }

        private void RemoveWebSocket(SystemModel systemModel)
        {
            // Uses the same address:port key as AddWebSocket, so a system is matched by endpoint;
            // an unknown key is ignored.
            var key = this.GetWebSocketKey(systemModel);
            if (this._webSocketManagers.TryRemove(key, out WebSocketManager removedWebSocket))
            {
                removedWebSocket.Enabled = false;
                removedWebSocket.Dispose();
            }
        }

        private string GetWebSocketKey(SystemModel systemModel)
        {
            // For example, Address "alpha" with Port 80 gives "alpha:80"; two system models with
            // the same address and port share one entry.
            return $"{systemModel.Address}:{systemModel.Port}";
        }
        /// <summary>
        /// Called by a socket when it connects; if data is allowed, it replays the backlog of
        /// events for that socket's system, and otherwise it only logs an error.
        /// </summary>
        public async Task WebSocketConnectionEstablished(WebSocketManager sender)
        {
            if (this._allowNewData)
                await this.GetListOfUnseenClientPushEvents(sender.System);
            else
                Log.Error("Web Socket Connection Established but _allowNewData=false.");
        }

        /// <summary>
        /// Returns at once when data is blocked; otherwise the event is handled on the thread pool
        /// through Task.Run, and the returned task completes when HandleEvent does.
        /// </summary>
        public Task WebSocketEventReceived(WebSocketManager sender, ISerEvent serEvent)
        {
            if (!this._allowNewData)
                return Task.CompletedTask;

            return Task.Run(async () =>
            {
                await HandleEvent(serEvent);
            });
        }

        /// <summary>
        /// Drops a null event or one that IsEventNotificationRelevant rejects. Data-source or
        /// alarm-index messages are sent first as side notifications. The TryToHandle methods are
        /// then tried in a fixed order, and routing stops at the first that returns true, so an
        /// earlier handler shadows later ones for events that match several. For example, any event
        /// carrying an access point id is consumed before the device assign, online/offline and
        /// commission checks.
        /// </summary>
        public async Task HandleEvent(ISerEvent evnt)
        {
            if (evnt == null)
            {
                Log.Warn("Attempt to handle a null event");
                return;
            }

            if (!this.IsEventNotificationRelevant(evnt))
            {
                Log.Debug("Ignoring re-notification of acked/silenced event from " + evnt.Source_Device_ID);
                return;
            }

            // An event carrying a data source id gets a DataSourceRelatedEventReceivedMessage, and
            // only events without one are checked for an alarm index; neither step ends routing.
            if(!HandleAllEventsWithDataSourceProperty(evnt))
            {
                HandleAllEventsWithIndexProperties(evnt);
            }
            
            if (this.TryToHandleSystemMemberEvents(evnt))
                return;

            // Awaited, like the device assign check, because saved view and collaboration tab
            // handling return tasks.
            if (await this.TryToHandleEventAsClientPush(evnt))
                return;

            if (this.TryToHandleEventAsBookmarkUpdate(evnt))
                return;

            if (this.TryToHandleEventAsDeviceStatusChanged(evnt))
                return;

            // Runs before the monitor handler and returns true for any event that IgnoreEvent
            // rejects, so acked monitor and monitor wall situations are consumed here.
            if (this.TryToHandleEventAsMonitorWallUpdate(evnt))
                return;

            if (this.TryToHandleEventAsMonitorUpdate(evnt))
                return;

            if (this.TryToHandleEventAsClipAdded(evnt))
                return;

            if (this.TryToHandleEventAsClipFailed(evnt))
                return;

            if (TryToHandleEventAsAccessPointEvent(evnt))
                return;

            if (await TryToHandleEventAsDeviceAssignedUnassigned(evnt))
                return;

            if (TryToHandleEventAsDeviceOnlineOffline(evnt))
                return;

            if (TryToHandleEventAsDataSourceOnlineOffline(evnt))
                return;

            if (TryToHandleEventAsDecommissionedRemoved(evnt))
                return;

            if (TryToHandleEventAsCommissionedAdded(evnt))
                return;

            // Last in the chain; its result is not used because nothing follows.
            TryToHandleEventAsSituationModified(evnt);
        }

        /// <summary>
        /// System member online and offline events become messenger messages and end routing.
        /// </summary>
        private bool TryToHandleSystemMemberEvents(ISerEvent evnt)
        {
            switch (evnt.Situation_Type)
            {
                case "system/member_online":
                    this.Messenger.Send( new SystemMemberOnlineMessage(evnt) );
                    return true;
                case "system/member_offline":
                    this.Messenger.Send( new SystemMemberOfflineMessage(evnt) );
                    return true;
                default:
                    return false;
            }
        }

        private bool HandleAllEventsWithDataSourceProperty(ISerEvent evnt)
        {
            // An empty or whitespace id means the event is not data-source related, and the method
            // reports false.
            string dataSourceId = evnt.GetDataSourceIdFromProperties();
            if (string.IsNullOrWhiteSpace(dataSourceId))
                return false;

            // Only the modified situation also produces a DataSourceModifiedMessage, sent before
            // the general related-event message.
            if(evnt.Situation_Type == "admin/data_source_modified")
                this.HandleDataSourceModified(evnt, dataSourceId);

            this.Messenger.Send(new DataSourceRelatedEventReceivedMessage(dataSourceId, evnt));
            return true;
        }

        private void HandleAllEventsWithIndexProperties(ISerEvent evnt)
        {
            // Only indexes of 0 or more are forwarded; a negative result sends nothing.
            var alarmIndexprop = SerEventExtensions.GetAlarmIndexFromProperties(evnt);
            if (alarmIndexprop > -1)
            {
                this.Messenger.Send(new AlarmIndexRelatedEventReceivedMessage(alarmIndexprop, evnt));
            }
        }

        /// <summary>
        /// Once the situation is assigned or unassigned, the method returns true even when the
        /// device id or device cannot be found, so these events never reach later handlers.
        /// </summary>
        private async Task<bool> TryToHandleEventAsDeviceAssignedUnassigned(ISerEvent evnt)
        {
            if (evnt == null)
                return false;

            if (!DEVICE_ASSIGN_CHANGE_SITUATIONS.Contains(evnt.Situation_Type))
                return false;

            object deviceOjb = null;
            // If Properties is null, the null-conditional result is null rather than false, so
            // this branch is skipped and deviceOjb stays null; the null check below then ends
            // handling.
            if (evnt.Properties?.TryGetValue("device_id", out deviceOjb) == false)
            {
                return true;
            }

            var deviceId = deviceOjb?.ToString();
            if (deviceId == null)
            {
                return true;
            }

            // When the security manager or its system is null, a completed task with an empty list
            // is awaited instead, so FirstOrDefault yields null and the event is consumed without
            // a refresh. Only the first device returned for the id is used.
            var device = ((await (this._securityManager?.SerSystem?.GetDevicesAsync(deviceId) ?? Task.FromResult<IList<ISerDevice>>(new List<ISerDevice>())))).FirstOrDefault();
            if (device == null)
            {
                return true;
            }

            // Collects the distinct non-empty ids of the device's data sources; for example, ids
            // "a", "", "a", "b" give {"a", "b"}, which are sent in one
            // DataInterfaceRefreshMessage.
            var dataSourceIds = new HashSet<string>((await device.GetDataSourcesAsync()).Where(p => !string.IsNullOrEmpty(p.ID)).Select(p => p.ID));
            Messenger.Send(new DataInterfaceRefreshMessage(dataSourceIds));
            return true;
        }

        private async Task<bool> TryToHandleEventAsClientPush(ISerEvent evnt)
        {
            // Only client push events and their acks are handled here; all other events fall
            // through.
            if (!evnt.IsClientPushEvent() && !evnt.IsClientPushAckEvent())
                return false;

            // Both saved view methods run for every such event before either result is checked.
            // The collaboration tab manager is asked only when neither reports handling, and its
            // answer decides whether routing stops.
            bool savedViewHandled = await this._savedViewManager.HandleClientPushEvent(evnt);
            bool savedViewAckHandled = this._savedViewManager.HandleClientPushAckEvent(evnt);
            if (savedViewHandled || savedViewAckHandled)
                return true;

            return await this._collabTabManager.HandleClientPushEvent(evnt);
        }

        private bool TryToHandleEventAsBookmarkUpdate(ISerEvent evnt)
        {
            switch (evnt.Situation_Type)
            {
                case "system/bookmark_added":
                case "system/bookmark_modified":
                case "system/bookmark_removed":
                case "system/bookmark_lock_enabled":
                case "system/bookmark_lock_modified":
                case "system/bookmark_lock_disabled":
                    // The bookmark work is handed to DispatchHelper and not awaited, so the method
                    // reports the event handled before the bookmark manager finishes.
                    DispatchHelper.DispatchIfNeeded(Application.Current, async () =>
                    {
                        await this._bookmarkManager.HandleBookmarkEventAsync(evnt);
                    }).RunAsync();
                    return true;
                default:
                    return false;
            }
        }

        private bool TryToHandleEventAsDeviceStatusChanged(ISerEvent evnt)
        {
            switch (evnt.Situation_Type)
            {
                // These two device status situations are forwarded unchanged in an
                // EventReceivedMessage.
                case "system/device_status_initialized":
                case "system/device_status_unauthenticated":
                    this.Messenger.Send(new EventReceivedMessage(evnt));
                    return true;
                default:
                    return false;
            }
        }

        private bool TryToHandleEventAsClipAdded(ISerEvent evnt)
        {
            // The ClipAddedMessage is sent five seconds later from inside the dispatched delegate,
            // while this method returns true at once.
            if (evnt.Situation_Type == "system/clip_added")
            {
                Log.Debug(evnt.Situation_Type + " " + evnt.Source_Device_ID);
                DispatchHelper.DispatchIfNeeded(Application.Current, async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    this.Messenger.Send(new ClipAddedMessage(evnt.GetDataSourceIdFromProperties()));
                }).RunAsync();
                return true;
            }

            return false;
        }

        private bool TryToHandleEventAsClipFailed(ISerEvent evnt)
        {
            // Unlike clip added, the failure message is sent immediately on the calling thread.
            if (evnt.Situation_Type == "system/clip_failed")
            {
                Log.Debug(evnt.Situation_Type + " " + evnt.Source_Device_ID);
                this.Messenger.Send(new ClipFailedMessage(evnt.GetDataSourceIdFromProperties()));
                return true;
            }

            return false;
        }

        private bool TryToHandleEventAsMonitorWallUpdate(ISerEvent evnt)
        {
            // Starts as true, so an event that IgnoreEvent rejects is reported as handled here and
            // ends routing. Only non-ignored events with an unrecognised situation set it to
            // false.
            bool retVal = true;

            if (!this.IgnoreEvent(evnt))
            {
                // An added monitor wall is consumed but produces no call.
                if (evnt.Situation_Type == "admin/monitorwall_added")
                {
                    // Do nothing since we ignore add.
                }
                else if (evnt.Situation_Type == "admin/monitorwall_removed")
                {
                    // A null result from deserialization means the event is consumed without
                    // notifying the monitor wall manager.
                    var modifiedProperties = this.GetSerMonitorWallModifiedProperties(evnt);
                    if (modifiedProperties != null)
                    {
                        this._monitorWallManager.OnMonitorWallRemoved(evnt.SystemId, modifiedProperties.MonitorWallId);
                    }
                }
                else if (evnt.Situation_Type == "admin/monitorwall_modified")
                {
                    var modifiedProperties = this.GetSerMonitorWallModifiedProperties(evnt);
                    if (modifiedProperties != null)
                    {
                        try
                        {
                            // Builds the before and after monitor positions, flagged as from this
                            // client when the source client id equals this workstation's id. Any
                            // exception while building or applying the model, such as a null
                            // ModOriginal, is logged as a warning, and the event still counts as
                            // handled.
                            var modifiedModel = new MonitorWallModifiedModel(
                                modifiedProperties.MonitorWallId,
                                modifiedProperties.ModOriginal.GetMonitorPositionModels(),
                                modifiedProperties.ModChanges.GetMonitorPositionModels(),
                                evnt.Source_Client_ID == this._loginManager.GetWorkstationId());
                            this._monitorWallManager.OnMonitorWallUpdated(modifiedModel);
                        }
                        catch (Exception ex)
                        {
                            Log.WarnException(ex);
                        }
                    }
                }
                else if (evnt.Situation_Type == "system/monitorwallselections_modified")       // modifies the Monitor Wall selections.
                {
                    // Selections read the same properties shape but convert it to cell selection
                    // models and go to the selections update call.
                    var modifiedProperties = this.GetSerMonitorWallModifiedProperties(evnt);
                    if (modifiedProperties != null)
                    {
                        try
                        {
                            var modifiedModel = new MonitorWallSelectionsModifiedModel(
                                modifiedProperties.MonitorWallId,
                                modifiedProperties.ModOriginal.GetMonitorCellSelectionModels(),
                                modifiedProperties.ModChanges.GetMonitorCellSelectionModels(),
                                evnt.Source_Client_ID == this._loginManager.GetWorkstationId());
                            this._monitorWallManager.OnMonitorWallSelectionsUpdated(modifiedModel);
                        }
                        catch (Exception ex)
                        {
                            Log.WarnException(ex);
                        }
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Localized to catch any exceptions from unserializeable data
        /// 
        /// The caller of this must check to ensure the evnt is not null.
        /// </summary>
        /// <param name="evnt"></param>
        /// <returns></returns>
        private SerMonitorWallModifiedProperties GetSerMonitorWallModifiedProperties(ISerEvent evnt)
        {
            SerMonitorWallModifiedProperties retVal = null;

            try
            {
                // Converts the loose Properties map into the typed properties class by serializing
                // it to JSON and reading it back with Json.NET; a failure in either step is logged
                // and yields null.
                var dataToDeserialize = JsonConvert.SerializeObject(evnt.Properties);
                retVal = JsonConvert.DeserializeObject<SerMonitorWallModifiedProperties>(dataToDeserialize);
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }

            return retVal;
        }

        private bool TryToHandleEventAsMonitorUpdate(ISerEvent evnt)
        {
            // The condition groups as: not one of the four monitor situations, or Properties is
            // null. Either case returns false, so later handlers still see the event.
            bool retVal = false;

            if ((evnt.Situation_Type != "admin/monitor_added") && 
                (evnt.Situation_Type != "admin/monitor_removed") &&
                (evnt.Situation_Type != "admin/monitor_modified") &&
                (evnt.Situation_Type != "admin/monitor_cell_modified") ||
                (evnt.Properties == null))
            {
                return false;
            }

            // A missing or null monitor id ends routing with a warning, before the ignore check.
            evnt.Properties.TryGetValue(EventManager.MONITOR_ID_KEY, out var monitorIdObj);

            if (monitorIdObj == null)
            {
                Log.Warn("Monitor changed event missing required Id");
                return true;
            }

            string monitorId = monitorIdObj.ToString();

            evnt.Properties.TryGetValue(EventManager.MONITOR_NAME_KEY, out var name);

            if (this.IgnoreEvent(evnt))
            {
                retVal = true;
            }
            else if (evnt.Situation_Type == "admin/monitor_added")
            {
                // The monitor manager calls in this method are made without await.
                this._monitorManager.HandleAddMonitorAsync(evnt.SystemId, monitorId, name?.ToString());
                retVal = true;
            }
            else if (evnt.Situation_Type == "admin/monitor_removed")
            {
                this._monitorManager.HandleRemoveMonitorAsync(evnt.SystemId, monitorId);
                retVal = true;
            }
            else if (evnt.Situation_Type == "admin/monitor_modified")
            {
                // If the properties cannot be deserialized, the event is consumed with a warning,
                // and neither the monitor manager nor the wall manager is called.
                SerMonitorModifiedProperties modifiedProperties = null;
                try
                {
                    var dataToDeserialize = JsonConvert.SerializeObject(evnt.Properties);
                    modifiedProperties = JsonConvert.DeserializeObject<SerMonitorModifiedProperties>(dataToDeserialize);
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                    return true;
                }

                // The monitor manager is only told about changes made by other workstations; the
                // monitor wall update below runs for every source.
                if (evnt.Source_Client_ID != this._loginManager.GetWorkstationId())
                {
                    try
                    {
                        // MaximizedCell is compared before and after, and the new value is passed
                        // one lower. For example, a change from null to 3 gives maximizedModified
                        // true and index 2, and a change from 3 to null gives true and null.
                        var maximizedModified = modifiedProperties.ModOriginal.MaximizedCell != modifiedProperties.ModChanges.MaximizedCell;
                        int? modifiedMaxIndex =  (modifiedProperties.ModChanges.MaximizedCell != null) ?
                            modifiedProperties.ModChanges.MaximizedCell - 1 : (int?)null;
     
                        this._monitorManager.HandleModifyMonitorAsync(evnt.SystemId, monitorId,
                            modifiedProperties.ModOriginal.Number, modifiedProperties.ModChanges.Number,
                            modifiedProperties.ModChanges.Name,
                            modifiedProperties.ModChanges.Layout, maximizedModified, modifiedMaxIndex);
                    }
                    catch (Exception ex)
                    {
                        Log.WarnException(ex);
                    }
                }

                try
                {
                    // The wall model is built inside the dispatched delegate from the deserialized
                    // properties and carries the before and after maximized cell and layout.
                    DispatchHelper.DispatchIfNeeded(Application.Current, () =>
                    {
                        var mon = new MonitorModifiedModel(
                                evnt.SystemId,
                                modifiedProperties.MonitorId,
                                modifiedProperties.ModOriginal.MaximizedCell,
                                modifiedProperties.ModChanges.MaximizedCell,
                                modifiedProperties.ModOriginal.Layout,
                                modifiedProperties.ModChanges.Layout);
                        this._monitorWallManager.OnMonitorUpdated(mon);
                    });
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                }

                retVal = true;
            }
            else if (evnt.Situation_Type == "admin/monitor_cell_modified")
            {
                // An empty change map ends routing with an info log and no calls.
                Dictionary<string, object> modChanges = evnt.GetModChangesFromProperties();

                if (!modChanges.Any())
                {
                    Log.Info("Received admin/monitor_cell_modified with an empty mod_changes map. Nothing to process.");
                    return true;
                }

                evnt.Properties.TryGetValue(EventManager.MONITOR_CELL_INDEX_KEY, out object cellIndexObj);
                // Convert.ToInt32 of a missing value (null) gives 0, so a cell event without a
                // cell index targets cell 0; a numeric string such as "2" gives 2.
                int cellIndex = Convert.ToInt32(cellIndexObj);

                // The name read earlier is cast to string, so it must be a string or absent.
                var cellModifiedModel = new MonitorCellModifiedModel(
                    evnt.SystemId,
                    cellIndex,
                    monitorId,
                    (string)name);

                // Marks whether the change came from this workstation, compared by workstation id.
                cellModifiedModel.IsFromThisClient = (evnt.Source_Client_ID == this._loginManager.GetWorkstationId());

                // Copies each before and after field from the two mod maps; see GetDictionaryValue
                // for the type each stored value must have.
                this.InitMonitorCellModifiedModel(
                    cellModifiedModel,
                    evnt.GetModOriginalFromProperties(),
                    modChanges);

                // For changes from other workstations, the full property list is logged at debug
                // level, one key=value per line, and the monitor manager is called without await.
                // The wall manager update below runs for all sources and logs its exceptions.
                if (!cellModifiedModel.IsFromThisClient)
                {
                    StringBuilder debugMessage = new StringBuilder("Received cell modified event with properties: ");
                    foreach (var kv in evnt.Properties)
                    {
                        debugMessage.AppendLine($"    {kv.Key}={kv.Value}");
                    }
                    Log.Debug(debugMessage.ToString());

                    this._monitorManager.HandleModifyCellAsync(cellModifiedModel);
                }

                try
                {
                    this._monitorWallManager.OnMonitorCellUpdated(cellModifiedModel);
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                }

                retVal = true;
            }

            return retVal;
        }

        private bool IgnoreEvent(ISerEvent evnt)
        {
            // True only when the ack state is one of ACKED_STATES and the situation is in
            // IGNORED_ACKED_SITUATIONS. For example, "acked" with "admin/monitor_added" is
            // ignored, while "acked" with "admin/situation_added" or "new" with
            // "admin/monitor_added" is not. A null event is never ignored.
            return (evnt != null) &&
                   ACKED_STATES.Any(state => state == evnt.Ack_State && IGNORED_ACKED_SITUATIONS.Any(sit => sit == evnt.Situation_Type));
        }

        private void InitMonitorCellModifiedModel(
            MonitorCellModifiedModel cellMods,
            Dictionary<string, object> originalValues,
            Dictionary<string, object> newValues)
        {
            // Each field is read from its own map under the same key, so a key absent from one map
            // leaves only that side null.
            cellMods.OriginalDataSourceId = this.GetDictionaryValue<string>(originalValues, "data_source_id");
            cellMods.NewDataSourceId = this.GetDictionaryValue<string>(newValues, "data_source_id");

            cellMods.OriginalCropHeight = this.GetDictionaryValue<double?>(originalValues, "crop_height");
            cellMods.NewCropHeight = this.GetDictionaryValue<double?>(newValues, "crop_height");

            cellMods.OriginalCropWidth = this.GetDictionaryValue<double?>(originalValues, "crop_width");
            cellMods.NewCropWidth = this.GetDictionaryValue<double?>(newValues, "crop_width");

            cellMods.OriginalSpeed = this.GetDictionaryValue<double?>(originalValues, "speed");
            cellMods.NewSpeed = this.GetDictionaryValue<double?>(newValues, "speed");

            cellMods.OriginalTime = this.GetDictionaryValue<DateTime?>(originalValues, "time");
            cellMods.NewTime = this.GetDictionaryValue<DateTime?>(newValues, "time");

            cellMods.OriginalTimeAnchor = this.GetDictionaryValue<DateTime?>(originalValues, "time_anchor");
            cellMods.NewTimeAnchor = this.GetDictionaryValue<DateTime?>(newValues, "time_anchor");

            // Coordinates are read as long? and narrowed to int?, so the maps must hold them as
            // boxed long values; a null or absent value stays null.
            cellMods.OriginalX = (int?)this.GetDictionaryValue<long?>(originalValues, "x");
            cellMods.NewX = (int?)this.GetDictionaryValue<long?>(newValues, "x");

            cellMods.OriginalY = (int?)this.GetDictionaryValue<long?>(originalValues, "y");
            cellMods.NewY = (int?)this.GetDictionaryValue<long?>(newValues, "y");

            cellMods.OriginalZ = (int?)this.GetDictionaryValue<long?>(originalValues, "z");
            cellMods.NewZ = (int?)this.GetDictionaryValue<long?>(newValues, "z");
        }

        /// <summary>
        /// Returns the value under the key, or null cast to T when the key is absent. Because the
        /// cast unboxes, a stored value must be exactly T's underlying type: a boxed long reads as
        /// long?, but a boxed int read as long? throws InvalidCastException. A missing key with a
        /// non-nullable value type T throws NullReferenceException.
        /// </summary>
        private T GetDictionaryValue<T>(Dictionary<string, object> dictionary, string key)
        {
            object returnValue = null;
            if(dictionary.ContainsKey(key))
            {
                returnValue = dictionary[key];
            }

            return (T)returnValue;
        }

        private bool TryToHandleEventAsSituationModified(ISerEvent evnt)
        {
            // Send failures are logged, and the event still counts as handled.
            if (SITUATION_ADDED_UPDATED_DELETED.Contains(evnt.Situation_Type))
            {
                try
                {
                    this.Messenger.Send(new SituationModifiedMessage(evnt));
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        private void HandleDataSourceModified(ISerEvent evnt, string dataSourceId)
        {
            // The situation is checked again here; for any other situation nothing is sent.
            if (string.Equals(evnt.Situation_Type, "admin/data_source_modified"))
            {
                string updatedDataSourceName = null;
                int? updatedDataSourceNumber = null;

                bool numberExists = false;
                bool nameExists = false;
                var modifiedProperties = evnt.GetModChangesFromProperties();
                // A name key whose value is null counts as absent, while a number key counts as
                // present even with an empty value, which yields a null number.
                if (modifiedProperties?.ContainsKey("name") == true)
                {
                    updatedDataSourceName = modifiedProperties["name"]?.ToString();
                    if (updatedDataSourceName != null)
                    {
                        nameExists = true;
                    }
                }

                if (modifiedProperties?.ContainsKey("number") == true)
                {
                    var number = modifiedProperties["number"]?.ToString();
                    // For example, "12" gives 12 and "" gives null; a non-numeric string makes
                    // Convert.ToInt32 throw a FormatException.
                    updatedDataSourceNumber = string.IsNullOrEmpty(number) ? (int?)null : Convert.ToInt32(number);
                    numberExists = true;
                }

                // The message constructor is chosen by what changed: name and number, name only,
                // or number only; with neither, no message is sent.
                if (nameExists && numberExists)
                {
                    this.Messenger.Send(new DataSourceModifiedMessage(dataSourceId, updatedDataSourceName, 
                        updatedDataSourceNumber));
                }
                else if (nameExists)
                {
                    this.Messenger.Send(new DataSourceModifiedMessage(dataSourceId, updatedDataSourceName));
                }
                else if (numberExists)
                {
                    this.Messenger.Send(new DataSourceModifiedMessage(dataSourceId, updatedDataSourceNumber));
                }
            }
        }

        /// <summary>
        /// Three kinds of event pass: initial alarm notifications, events whose ack state is not
        /// auto_acked, acked or silenced, and events whose origin system differs from the receiving
        /// system and whose time is less than a minute old by local clock. For example, an event
        /// stamped 10:00:30 passes until 10:01:30. Any other event, including any non-initial acked
        /// one with equal system ids, is dropped before routing.
        /// </summary>
        private bool IsEventNotificationRelevant(ISerEvent evnt)
        {
            if (evnt.Initial)
            {
                // event is part of initial alarm notifications
                // so accept it
                return true;
            }

            if (!ACKED_STATES.Contains(evnt.Ack_State))
            {
                // event has not been acknowledged or silenced, so accept it
                return true;
            }

            if (evnt.OriginSystemId != evnt.SystemId)
            {
                // accept events from another system only within a minute of their time
                DateTime dt;
                // DateTime.TryParse converts a Time carrying Z or an offset to local time and
                // takes one without either as is, and the result is then compared with
                // DateTime.Now.
                if (DateTime.TryParse(evnt.Time, out dt))
                {
                    if (dt.AddMinutes(1) > DateTime.Now)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool TryToHandleEventAsDeviceOnlineOffline(ISerEvent evnt)
        {
            if ((evnt.Situation_Type != "system/device_online") &&
                (evnt.Situation_Type != "system/device_offline"))
                return false;

            // The debug line is written only when the EnableDeviceOnlineOfflineLogging setting is
            // on; the message is sent either way.
            if (Settings.Default.EnableDeviceOnlineOfflineLogging)
            {
                Log.Debug("Received " + evnt.Situation_Type + " event for " + evnt.Source_Device_ID +
                          " [event time: " + evnt.Time.ToString() + "]");
            }

            if (evnt.Situation_Type == "system/device_online")
            {
                this.Messenger.Send( new DeviceOnlineMessage(evnt) );
            }
            else
            {
                this.Messenger.Send( new DeviceOfflineMessage(evnt) );
            }


            return true;

        }

        private bool TryToHandleEventAsDataSourceOnlineOffline(ISerEvent evnt)
        {
            if ((evnt.Situation_Type != "system/data_source_online") &&
                (evnt.Situation_Type != "system/data_source_offline"))
                return false;

            // A missing id is only logged; the online or offline message is still sent with the
            // empty or null id.
            var dataSourceId = evnt.GetDataSourceIdFromProperties();
            if (string.IsNullOrWhiteSpace(dataSourceId))
            {
                Log.Error($"Received a datasource online/offline event with no datasource ID, event = {evnt.ID}");
            }

            if (evnt.Situation_Type == "system/data_source_online")
            {
                this.Messenger.Send(new DataSourceOnlineMessage(dataSourceId));
            }
            else
            {
                this.Messenger.Send(new DataSourceOfflineMessage(dataSourceId));
            }


            return true;

        }

        private bool TryToHandleEventAsDecommissionedRemoved(ISerEvent evnt)
        {
            if (evnt.Situation_Type == "admin/device_decommissioned" ||
                evnt.Situation_Type == "admin/device_removed")
            {
                // A decommissioned or removed device without a usable id sends nothing but still
                // ends routing.
                evnt.Properties.TryGetValue("device_id", out object deviceIdObj);

                string deviceId = deviceIdObj?.ToString();
                if (!string.IsNullOrWhiteSpace(deviceId))
                {
                    this.Messenger.Send(new DeviceDecomissionedRemovedMessage(deviceId));
                }

                return true;
            }

            return false;
        }

        private bool TryToHandleEventAsCommissionedAdded(ISerEvent evnt)
        {
            if (evnt.Situation_Type == "admin/device_commissioned" ||
                evnt.Situation_Type == "admin/device_added")
            {
                // As with removal, a missing or whitespace device id sends nothing, but the event
                // is still reported handled.
                evnt.Properties.TryGetValue("device_id", out object deviceIdObj);

                string deviceId = deviceIdObj?.ToString();
                if (!string.IsNullOrWhiteSpace(deviceId))
                {
                    this.Messenger.Send(new DeviceComissionedAddedMessage(deviceId));
                }

                return true;
            }

            return false;
        }
        private bool TryToHandleEventAsAccessPointEvent(ISerEvent evnt)
        {
            object acpointidobj = null;

            // Any event whose Properties contains the access point id key is forwarded here
            // whatever its situation type, and routing ends.
            if (evnt?.Properties?.TryGetValue(SerConstants.EventKeys.ACCESS_POINT_ID, out acpointidobj) == true)
            {
                this.Messenger.Send(new AccessControlEventMessage(acpointidobj.ToString(), evnt));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replays the events this workstation missed on one system. It fetches up to MaxAlerts
        /// events since the last logoff, keeps all events that are not client pushes and at most
        /// two client pushes, handles them in order, and then stores the current UTC time as the
        /// new last logoff.
        /// </summary>
        private async Task GetListOfUnseenClientPushEvents(ISerSystem system)
        {
            // grab the last logoff time  
            var lastLogoff = DateTime.UtcNow.AddYears(-1);
            // Without stored workstation data, the default set above, one year back in UTC, is
            // kept as the start of the fetch.
            if (this._workstationDataRepository.WorkstationData != null)
            {
                lastLogoff = this._workstationDataRepository.WorkstationData.LastLogoff;
            }

            List<ISerEvent> serEvents = null;

            // A failed fetch is logged and leaves the list null, which ends the replay below
            // without updating the last logoff time.
            try
            {
                // get a list of unseen client push events
                var events = await system.EventManager.GetRetroactiveClientPushWebSocketEvents(
                    Settings.Default.MaxAlerts, lastLogoff);
                serEvents = events.ToList();
            }
            catch (Exception ex)
            {
                Log.WarnException("Could not get list of unseen client push events.", ex);
            }

            if (serEvents == null)
            {
                return;
            }

            // sort the client push events in reverse chronologial order
            var sortedClientPushEvents = serEvents.Where(evnt => evnt.Situation_Type.Equals("system/client_push")).OrderByDescending(evnt => evnt.Time).ToList();

            // search for a forced client push notification event
            ISerEvent forceAcceptance = null;

            // search for a non forced client push notification event
            ISerEvent forceOverlay = null;

            // Walks client pushes newest first and keeps the newest one whose launch data forces
            // acceptance and the newest one that does not; pushes without a data entry or with
            // unparseable data are skipped. For example, pushes at 10:05 (forced), 10:04 (not
            // forced) and 10:03 (forced) keep the 10:05 and 10:04 ones.
            foreach (var clientPushEvent in sortedClientPushEvents)
            {
                if (clientPushEvent.Properties
                        .ContainsKey("data"))
                {
                    var serLaunchViews = SerLaunchViews
                        .ParseData(clientPushEvent.Properties["data"]?.ToString());
                    if (serLaunchViews == null)
                    {
                        // no data can't do anything
                        continue;
                    }

                    if (serLaunchViews.ForceAcceptance)
                    {
                        if (forceAcceptance == null)
                        {
                            forceAcceptance = clientPushEvent;
                        }
                    }
                    else
                    {
                        if (forceOverlay == null)
                        {
                            forceOverlay = clientPushEvent;
                        }
                    }
                }

                // break the loop when both forceAcceptance and forceOverlay are both set
                if (forceAcceptance != null && forceOverlay != null)
                {
                    break;
                }
            }

            // Only handle the unSeenEvents that are not Client Pushes
            serEvents = serEvents
                .Where(evnt => !evnt.Situation_Type.Equals("system/client_push"))
                .OrderByDescending(evnt => evnt.Time)
                .ToList();

            // The kept pushes are appended after the other events, the forced one first, so they
            // are handled last.
            if (forceAcceptance != null)
            {
                // insert into processed event list
                serEvents.Add(forceAcceptance);
            }

            if (forceOverlay != null)
            {
                // insert into processed event list
                serEvents.Add(forceOverlay);
            }

            // If data becomes blocked part-way, the remaining events are skipped and the last
            // logoff time is left unchanged, so a later replay starts from the same point.
            foreach (var evnt in serEvents)
            {
                // we must wait until alerts history finishes loading
                // otherwise, it will get filled by alert messages later when
                // the alert manager will process events
                if (this._allowNewData)
                {
                    await HandleEvent(evnt);
                }
                else
                {
                    // setting this.allowNewData to false indicates we're logging out or switching users,
                    // in which case we don't want to save the settings
                    return;
                }
            }

            // Updated only after every event has been handled; IO and access errors from saving
            // are logged and not rethrown.
            this._workstationDataRepository.WorkstationData.LastLogoff = DateTime.UtcNow;
            try
            {
                this._workstationDataRepository.Save();
            }
            catch (IOException iox)
            {
                Log.Error("Could not save workstation data.", iox);
            }
            catch (UnauthorizedAccessException uaex)
            {
                Log.Error("Could not save workstation data.", uaex);
            }
        }
    }
}
