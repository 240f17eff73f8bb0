using System;
using System.Diagnostics;

namespace PluginLogger
{
    /// <summary>
    /// Wraps one TraceSource so each message gets a local timestamp and is flushed right away. Once
    /// closed, every call does nothing.
    /// </summary>
    public class PluginLog
    {
        #region Variables

        private TraceSource _piTrace; 

        #endregion Variables
        public PluginLog(string traceName)
        {
            _piTrace = new TraceSource(traceName);
        }

        /// <summary>
        /// Writes an entry to trace for the current tracing configuration.
        /// </summary>
        /// <param name="traceEventType">TraceEventType such as TraceEventType.Error.</param>
        /// <param name="id">The id of target for the event.</param>
        /// <param name="message">The trace message.</param>
        public void TraceEvent(TraceEventType traceEventType, int id, string message)
        {
            // Close() sets the source to null, so a late trace after Close is dropped rather than
            // written to a closed listener.
            if (_piTrace == null) 
            {
                return;
            }

            String messageWithTimeStamp = DateTime.Now.ToString() + ": " + message;
            _piTrace.TraceEvent(traceEventType, id, messageWithTimeStamp );
            _piTrace.Flush();
        }

        /// <summary>
        /// Closes all the trace objects.
        /// </summary>
        public void Close()
        {
            if (_piTrace == null) 
            {
                return;
            }

            _piTrace.Flush();
            _piTrace.Close();

            // Clearing the field makes a second Close and any later TraceEvent return early.
            _piTrace = null;
        }
    }
}
