using System.Collections.Concurrent;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Util.Connection;

namespace Dranetia.Phoenix.UI.Util.Messages {
    /// <summary>
    /// A diagnostic tool for viewing the messages being sent in the system
    /// </summary>
    public class MessageLogger {
        public MessageLogger() {
            // LogMessages has an empty body, so building this object registers nothing.
            LogMessages();
        }

        private void LogMessages() {
        }

        private void LogMessage(MessageBase msg) {
            Log.Debug(msg.ToString());
        }
    }
}
