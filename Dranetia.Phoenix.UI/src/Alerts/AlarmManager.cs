using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Dranetia.Phoenix.UI.Alerts
{
   /// <summary>
   /// Keeps per-data-source alert and alarm lists and tells cells about changes. Updates are queued
   /// and applied after a delay on a System.Timers thread, and nothing is sent while IsEnabled is
   /// false.
   /// </summary>
   public class AlarmManager
   {
      /// <summary>
      /// Caps the alarms carried in a status message at the MaxAlarmsInCell setting, with an upper
      /// limit of 50.
      /// </summary>
      private static readonly int ALARM_STATUS_MSG_MAX_ALARMS = Math.Min(Settings.Default.MaxAlarmsInCell, 50);
      private static readonly TimeSpan PENDING_UPDATES_PROCESS_INTERVAL = TimeSpan.FromMilliseconds(1000);
      private static readonly TimeSpan DATASOURCE_PROCESS_DELAY_INTERVAL = TimeSpan.FromMilliseconds(1000);

      private readonly IAlertsManager _alertsManager;
      private readonly ConcurrentDictionary<string, DataSourceAlertStatusModel> _alertStatusByDataSourceID;

      private readonly ConcurrentDictionary<AlarmPendingUpdate, DateTime> _pendingUpdates;
      private readonly Timer _processPendingUpdatesTimer;

      private bool _isEnabled;

      readonly DataSourceModelUpdateHelper _autoUpdates;

      /// <summary>
      /// Instantiate the Alarm Manager.
      /// Note that the Alarm Manager will not update itself until its IsEnabled property is true.
      /// </summary>
      /// <param name="alertsManager">AlertsManager instance pulled from dependency injection.</param>
      public AlarmManager(IAlertsManager alertsManager, IDispatcher dispatcher)
      {
         _alertStatusByDataSourceID = new ConcurrentDictionary<string, DataSourceAlertStatusModel>();

         _pendingUpdates = new ConcurrentDictionary<AlarmPendingUpdate, DateTime>();
         // AutoReset is false, so the timer fires once per Start; Elapsed restarts it only while
         // work is still queued.
         _processPendingUpdatesTimer = new Timer(PENDING_UPDATES_PROCESS_INTERVAL.TotalMilliseconds);

         _alertsManager = alertsManager;
         _autoUpdates = new DataSourceModelUpdateHelper(dispatcher);

         GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<AlarmStatusRequestMessage>(this, AlarmStatusRequestMessageReceived);

         // register with SerDataSourceHelper
         Dranetia.Serenity.Utils.SerDataSourceHelper.CheckAlarmStatusCallback = CheckAlarmStatus;

         _processPendingUpdatesTimer.Elapsed += ProcessPendingUpdatesTimer_Elapsed;
         _processPendingUpdatesTimer.AutoReset = false;
      }

      /// <summary>
      /// Given to SerDataSourceHelper as a callback. It is true only when the source has an ID and
      /// at least one alert still needing acknowledgement.
      /// </summary>
      bool CheckAlarmStatus(ISerDataSource serDataSource)
      {
         return serDataSource.ID.HasValue() && _alertStatusByDataSourceID.TryGetValue(serDataSource.ID, out DataSourceAlertStatusModel alertStatusModel)
            && alertStatusModel.Alarms.Count > 0;
      }

      /// <summary>
      /// This method updates the alert status of the data sources related to the alert,
      /// and will send a status message that the cell can pick up.
      /// </summary>
      /// <param name="alert">The alert to be processes</param>
      public void AlertUpdated(IAlert alert, bool isNew)
      {
         // this could issue a warning if it never finishes, but that's ok
         UpdateDataSourceAlertCount(alert, isNew).RunAsync();
      }

      public void AlertRemoved(IAlert alert)
      {
         // this could issue a warning if it never finishes, but that's ok
         UpdateDataSourceAlertCount(alert, false).RunAsync();
      }

      /// <summary>
      /// This method updates the alert status of the data sources related to the alert.
      /// </summary>
      /// <param name="alert">The alert to be processes</param>
      private async Task UpdateDataSourceAlertCount(IAlert alert, bool isNew)
      {
         try
         {
            // this list is based on the ISerDataSource element of the alert.
            // Roles only resolve to a DataSource when an action is performed on the alert,
            // an not before, so we can't use those roles for cell updates.
            //
            IList<ISerDataSource> dataSources = await alert.GetAssociatedDataSources();
            foreach (var dataSource in dataSources)
            {
               string dataSourceID = dataSource.ID;
               string systemID = dataSource.SystemId;
               if (dataSourceID.HasValue())
               {
                  var pendingUpdate = new AlarmPendingUpdate
                  {
                     DataSourceID = dataSourceID,
                     SystemID = systemID,
                     IsNew = isNew,
                  };
                  // TryAdd leaves an existing entry and its due time unchanged. Each entry becomes
                  // due one second after it is queued, e.g. queued at 10:00:00.2 and processed on
                  // the first tick at or after 10:00:01.2.
                  _pendingUpdates.TryAdd(pendingUpdate, DateTime.UtcNow.Add(DATASOURCE_PROCESS_DELAY_INTERVAL));
               }

               // Stops queuing as soon as the manager is disabled; Clear has already emptied the
               // queue.
               if (!IsEnabled)
               {
                  break;
               }
            }
         }
         finally
         {
            // Runs in finally so the timer is still started when GetAssociatedDataSources throws
            // part way through.
            StartProcessPendingUpdatesTimer();
         }
      }

      private void StartProcessPendingUpdatesTimer()
      {
         // The Enabled check avoids starting again when a run is already scheduled.
         if (IsEnabled && !_processPendingUpdatesTimer.Enabled)
         {
            // Warning: Accessing a collection from an BackgroundThread could cause a problem
            // if another thread is simultaneously modifying the collection (see https://msdn.microsoft.com/en-us/library/k2075whs(v=vs.110).aspx
            // This would only happen if the Enumerator were accessed from two different threads though, and we are only doing this from the System.Timer.Elapsed event handler thread.
            //
            if (_pendingUpdates.Count > 0)
            {
               _processPendingUpdatesTimer.Start();
            }
         }
      }

      private void ProcessPendingUpdatesTimer_Elapsed(object sender, ElapsedEventArgs e)
      {
         try
         {
            ProcessPendingUpdates();
         }
         finally
         {
            StartProcessPendingUpdatesTimer();
         }
      }

      private void ProcessPendingUpdates()
      {
         // Only entries whose due time has passed are taken; later ones stay queued for a later
         // tick.
         var dataSourceIdsToProcess = _pendingUpdates.Where(kvp => DateTime.UtcNow >= kvp.Value).ToList();
         if (dataSourceIdsToProcess.Count == 0)
         {
            return;
         }

         foreach (var kvp in dataSourceIdsToProcess)
         {
            var pendingUpdate = kvp.Key;
            string dataSourceID = pendingUpdate.DataSourceID;
            string systemID = pendingUpdate.SystemID;

            // If the remove fails, another thread already took the entry, so it is skipped rather
            // than processed twice.
            if (_pendingUpdates.TryRemove(pendingUpdate, out DateTime _))
            {
               UpdateDataSourceAlertCount(dataSourceID, systemID, pendingUpdate.IsNew);
            }
            else
            {
               Log.DebugFormat1("Pending update NOT PROCESSED: {0} failed to remove pending update", dataSourceID);
            }

            if (!IsEnabled)
            {
               break;
            }
         }
      }

      /// <summary>
      /// UpdateDataSourceAlertCount performs the actual iteration of all alerts in order to
      /// figure our which ones affect a particular DataSource.
      /// This method should only be called after Alert Manager, the AcknowledgeViewModel,
      /// and MonitorWindowViewModel are created.  This method should be called on a background
      /// thread due to its cost and that it accesses the list for which updates could happen on the
      /// UI thread.
      /// </summary>
      /// <param name="dataSourceID">The data source's ID whose Alert Status needs to be updated</param>
      private void UpdateDataSourceAlertCount(string dataSourceID, string systemID, bool isNew)
      {
         // Builds a fresh status from the full alert list each time instead of adjusting counts,
         // so repeated updates for one source give the same result.
         if (string.IsNullOrWhiteSpace(dataSourceID))
         {
            Log.Warn("null dataSourceID");
            return;
         }

         _alertStatusByDataSourceID.TryGetValue(dataSourceID, out DataSourceAlertStatusModel oldStatus);

         var newStatus = new DataSourceAlertStatusModel(dataSourceID, systemID)
         {
            IsNew = isNew,
         };

         for (var i = 0; i < _alertsManager.Alerts.Count; i++)
         {
            var alert = _alertsManager.Alerts[i];
            try
            {
               // Every alert for the source goes into Alerts; only those with AckState ack_needed
               // also go into Alarms.
               if (alert.IsForDataSource(dataSourceID))
               {
                  newStatus.Alerts.Add(alert);

                  if (string.Equals(alert.AckState, AckState.ack_needed))
                  {
                     newStatus.Alarms.Add(alert);
                  }
               }
            }
            catch (InvalidOperationException ioe)
            {
               Log.WarnException("Failed to update alert", ioe);
            }
         }

         var performSendAlarmNotification = false;
         // A source with no alerts is removed from the map rather than stored empty. A
         // notification is sent only if the source had a stored status or now gets one, so sources
         // that never had alerts produce no messages.
         if (newStatus != null && newStatus.Alerts.Count > 0)
         {
            _alertStatusByDataSourceID.AddOrUpdate(dataSourceID, newStatus, (string key, DataSourceAlertStatusModel oldValue) =>
            {
               return newStatus;
            });
            performSendAlarmNotification = true;
         }
         else if (oldStatus != null)
         {
            _alertStatusByDataSourceID.TryRemove(dataSourceID, out DataSourceAlertStatusModel _);
            performSendAlarmNotification = true;
         }

         if (performSendAlarmNotification)
         {
            SendAlarmStatusMessage(dataSourceID, systemID);
         }
      }

      void Clear()
      {
         // The timer stops first so a tick can't process entries while the queue is being cleared.
         _processPendingUpdatesTimer.Stop();
         _pendingUpdates.Clear();

         _alertStatusByDataSourceID.Clear();
      }

      private void AlarmStatusRequestMessageReceived(AlarmStatusRequestMessage msg)
      {
         // A null DataSource means a request for every known source. A DataSource with an empty ID
         // gets no reply.
         if (msg.DataSource == null)
         {
            foreach (var kvp in _alertStatusByDataSourceID)
            {
               var dataSourceID = kvp.Key;
               var systemID = kvp.Value?.SystemID;
               SendAlarmStatusMessage(dataSourceID, systemID, msg);

               if (!IsEnabled)
               {
                  break;
               }
            }
         }
         else if (!string.IsNullOrEmpty(msg.DataSource?.ID))
         {
            SendAlarmStatusMessage(msg.DataSource.ID, msg.DataSource.SystemId, msg);
         }
      }

      void SendAlarmStatusMessage(string dataSourceID, string systemID, AlarmStatusRequestMessage requestMessage = null)
      {
         if (IsEnabled)
         {
            DataSourceAlertStatusModel status;
            List<IAlert> alarmsSubset = null;
            if (_alertStatusByDataSourceID.TryGetValue(dataSourceID, out status))
            {
               alarmsSubset = status.Alarms.Take(ALARM_STATUS_MSG_MAX_ALARMS).ToList();
            }
            else
            {
               // An unknown source is reported as an empty status with zero counts, which clears
               // the alarm state in cells.
               status = new DataSourceAlertStatusModel(dataSourceID, systemID);
            }

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new AlarmStatusMessage(dataSourceID, systemID, status.Alarms.Count, alarmsSubset, status.Alerts.Count, status.IsNew, status, requestMessage));

            // send message to all cells with DataSourceIsAlarmActive
            _autoUpdates.DoUpdates(dataSourceID, s =>
            {
               // Runs for each registered cell of this source and sets IsAlarmActive only while
               // unacknowledged alarms remain.
               s.DataSourceModel.IsAlarmActive = (status.Alarms.Count > 0);
            });
         }
      }

      public bool IsEnabled
      {
         get { return _isEnabled; }
         set
         {
            if (_isEnabled != value)
            {
               _isEnabled = value;

               // Disabling drops all queued updates and stored statuses; re-enabling starts from
               // empty until new alert updates arrive.
               if (!_isEnabled)
               {
                  Clear();
               }
            }
         }
      }

      public DataSourceAlertStatusModel GetAlertStatusByDataSourceID(string dataSourceID, string systemID)
      {
         // Never returns null; an unknown ID gives a new empty model that is not stored.
         if (_alertStatusByDataSourceID.TryGetValue(dataSourceID, out DataSourceAlertStatusModel model))
         {
            return model;
         }
         else
         {
            // return empty
            return new DataSourceAlertStatusModel(dataSourceID, systemID);
         }
      }

      internal IList<DataSourceAlertStatusModel> GetAllAlertStatuses()
      {
         return _alertStatusByDataSourceID.Values.ToList();
      }

      public void RegisterForUpdates(IDataSourceFrameworkElement source)
      {
         _autoUpdates.RegisterForUpdates(source);
      }

      public void UnregisterForUpdates(IDataSourceFrameworkElement source, string dataSourceID = null)
      {
         _autoUpdates.UnregisterForUpdates(source, dataSourceID);
      }
   }

   public class DataSourceAlertStatusModel
   {
      public string DataSourceID { get; private set; }

      public string SystemID { get; private set; }

      /// <summary>
      /// Gets the list of alarms.  Provided for convenience; includes all alarms whose state is "ack_needed"
      /// </summary>
      public List<IAlert> Alarms { get; private set; }

      /// <summary>
      /// Gets the list of associated alerts.
      /// </summary>
      public List<IAlert> Alerts { get; private set; }


      public bool IsNew { get; set; } = true;

      public DataSourceAlertStatusModel(string dataSourceID, string systemID)
      {
         DataSourceID = dataSourceID;
         SystemID = systemID;

         Alarms = new List<IAlert>();
         Alerts = new List<IAlert>();
      }
   }

   public class AlarmPendingUpdate
   {
      public string DataSourceID { get; set; }
      public string SystemID { get; set; }

      public bool IsNew { get; set; } = true;
   }
}
