using Dranetia.Phoenix.UI.Alerts.Models;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// An alert shown in the console. Acknowledge, suppress and unsuppress are asynchronous and
    /// return a bool result. Snooze and expand state can be set directly on the alert.
    /// </summary>
    public interface IAlert
    {
        /// <summary>
        /// Gets whether the alert is acknowledged.
        /// </summary>
        string AckState { get; }

        /// <summary>
        /// Gets a friendly message for this alarm.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Gets the icon for this alarm.
        /// </summary>
        ImageSource Icon { get; }

        /// <summary>
        /// Gets whether the alarm has been suppressed.
        /// </summary>
        bool IsSuppressed { get; }

        /// <summary>
        /// Gets whether the alert system has been asked to suppress this alarm. This typically will occur before
        /// the alarm has been marked suppressed.
        /// </summary>
        bool NeedsAcknowledgement { get; }

        /// <summary>
        /// Gets whether the alert -- or the reset of the alerts -- is currently snoozed.
        /// </summary>
        bool IsSnoozed { get; set; }

        /// <summary>
        /// Gets the time this alarm occurred.
        /// </summary>
        DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets this alare should popup as a banner instead of in the alert popup panel
        /// </summary>
        bool PopupBanner { get; }

        /// <summary>
        /// Gets the level of severity of this alarm.
        /// </summary>
        int Severity { get; }

        /// <summary>
        /// Gets the description of the alert's source.
        /// </summary>
        string Source { get; }

        /// <summary>
        /// Gets the ID of the alert's source.
        /// </summary>
        string SourceID { get; }

        /// <summary>
        /// Gets whether the alert has been consolidated as opposed to shown individually. Only used
        /// for alerts that are displayed in banners.
        /// </summary>
        bool IsSingleItemExpanded { get; set; }

        /// <summary>
        /// Gets whether or not audible alerts are enabled for this alert
        /// </summary>
        bool IsAudible { get; }

        /// <summary>
        /// Gets whether alert is acknowledgable
        /// </summary>
        bool Acknowledgeable { get; }

        /// <summary>
        /// Gets a list of the TTAD intervals that are relevant for this alert
        /// </summary>
        List<SnoozeInterval> SnoozeIntervals { get; }

        /// <summary>
        /// Gets a bool value determining whether this alert should show the snooze button.
        /// </summary>
        bool IsSnoozeVisible { get; }

        /// <summary>
        /// Name of the alert's situation type. SituationTypeSettings holds the settings for that
        /// type.
        /// </summary>
        string SituationType { get; }

        /// <summary>
        /// Gets the situation type settings for the alert
        /// </summary>
        SituationTypeSettingsModel SituationTypeSettings { get; }

        /// <summary>
        /// Get the aut-ack timestamp if alert is auto-acknowledged or null if it is not (or does not have an auto-ack timestamp)
        /// </summary>
        DateTimeOffset? AutoAckTimestamp { get; }

        /// <summary>
        /// Returns a string key for this alert. It is separate from SourceID, which identifies the
        /// alert's source.
        /// </summary>
        string GetKey();

        /// <summary>
        /// Asks for suppression. Per IsSuppressed's neighbour, the request can exist before the
        /// alert reads as suppressed.
        /// </summary>
        Task<bool> Suppress();

        Task<bool> Unsuppress();

        /// <summary>
        /// Asks for acknowledgement and returns a bool result. Check Acknowledgeable first.
        /// </summary>
        Task<bool> Acknowledge();

        /// <summary>
        /// Fetches the data sources linked to this alert, matching what IsForDataSource tests one
        /// at a time.
        /// </summary>
        Task<List<ISerDataSource>> GetAssociatedDataSources();

        /// <summary>
        /// Gets if this alert has been acknowledged.
        /// </summary>
        bool IsAcknowledged { get; }

		/// <summary>
		/// Gets whether this alert can be expanded.
		/// </summary>
		bool CanExpand { get; }

		/// <summary>
		/// Gets whether this alert has been expanded.
		/// </summary>
		bool IsViewExpanded { get; set; }

        /// <summary>
        /// Determines whether this alert is for the provided data source.
        /// </summary>
        /// <param name="dataSourceId">The target source id</param>
        bool IsForDataSource(string dataSourceId);
    }
}
