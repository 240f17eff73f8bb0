using System;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// This records which neighbouring alert to expand after an action, together with when the
    /// request was made.
    /// </summary>
    public class AutoExpandAlertModel
    {
        public AutoExpandAlertModel(IAlert alert)
        {
            Alert = alert;
            // The time is taken in UTC when the request is created.
            Timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Provides a way to get the alert that should be expanded.
        /// </summary>
        public IAlert Alert { get; private set; }

        /// <summary>
        /// Provides a way to get the UTC time the request was created.
        /// </summary>
        public DateTime Timestamp { get; private set; }
    }
}
