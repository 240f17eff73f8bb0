using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.Alerts.Models;
using Dranetia.Phoenix.UI.Util.Workspace;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// Owns the alert list and applies operator actions to it. Each per-alert action takes the
    /// alert as an argument.
    /// </summary>
    public interface IAlertsManager
    {
        /// <summary>
        /// Dismisses an alert, deleting it from the current session forever.
        /// </summary>
        /// <param name="model"></param>
        void Dismiss(IAlert model);

        /// <summary>
        /// Dismisses all alerts, deleting them from the current session forever.
        /// </summary>
        void DismissAll();

        /// <summary>
        /// Lets callers check availability before offering LaunchEventLog.
        /// </summary>
        bool IsEventViewerPluginAvailable();

        void LaunchEventLog();

        /// <summary>
        /// Gets an alert list.
        /// </summary>
        AlertList Alerts { get; }

        /// <summary>
        /// The outcome comes back as a result value rather than a bool.
        /// </summary>
        Task<LaunchAssociatedVideoResult> LaunchAssociatedVideo(IAlert alert);

        void OnSnoozeWakeup(IAlert alert);

        /// <summary>
        /// Duration is in seconds. OnSnoozeWakeup handles the end of the snooze.
        /// </summary>
        void Snooze(IAlert model, int durationInSeconds);

        Task<bool> Suppress(IAlert model);

        /// <summary>
        /// Gets an AlertStatus object containing information about the alert status for a given data source
        /// </summary>
        /// <param name="dataSourceID">The data source ID whose alert list should be used</param>
        /// <param name="systemID">The data source's system ID whose alert list should be used</param>
        /// <returns>The alert status for the requested data source</returns>
        DataSourceAlertStatusModel GetAlertStatusByDataSourceID(string dataSourceID, string systemID);

        /// <summary>
        /// Gets a list of the AlertStatus objects containing information about the alert status for all common data sources in the logged in secure session
        /// </summary>
        /// <returns>The alert status for all data sources with an alert status in the secure session</returns>
        IList<DataSourceAlertStatusModel> GetAllAlertStatuses();

        void RegisterForAlarmUpdates(IDataSourceFrameworkElement source);

        /// <summary>
        /// dataSourceID defaults to null. Pair each call with an earlier RegisterForAlarmUpdates
        /// for the same source.
        /// </summary>
        void UnregisterForAlarmUpdates(IDataSourceFrameworkElement source, string dataSourceID = null);

        /// <summary>
        /// Unsuppresses an alert.
        /// </summary>
        Task<bool> Unsuppress(IAlert model);

        Task<bool> Acknowledge(IAlert model);

        /// <summary>
        /// Acknowledges every alert. Unlike Acknowledge, it returns no success flag.
        /// </summary>
        Task AcknowledgeAll();

        /// <summary>
        /// returns the AlertsView object
        /// </summary>
        AlertsView AlertsView { get; }

        event EventHandler<AlertsProcessedEventArgs> AlertsProcessed;
    }
}
