using System;
using System.Diagnostics;
using Dranetia.Phoenix.Interfaces.Log;

namespace Dranetia.Phoenix.Common.Logging.Targets
{
    /// <summary>
    /// Logs through a TraceSource of the given name, so the app config picks the listeners;
    /// in debug mode every message also goes to the console.
    /// </summary>
    public class TraceSourceLogger : ILogger
    {
        private readonly TraceSource _source;
        private readonly bool _isDebugMode;

        public TraceSourceLogger(string name, bool isDebugMode, SourceLevels level)
        {
            // The level is only the default; a switch configured in the app config for this name
            // overrides it.
            _source = new TraceSource(name, level);
            _isDebugMode = isDebugMode;
        }

        public void Debug(string message) => Write(TraceEventType.Verbose, message);

        public void Info(string message) => Write(TraceEventType.Information, message);

        public void Warn(string message) => Write(TraceEventType.Warning, message);

        public void Error(string message) => Write(TraceEventType.Error, message);

        /// <summary>
        /// A null exception traces an event that holds only the timestamp.
        /// </summary>
        public void Exception(Exception exception) => Write(TraceEventType.Error, exception?.ToString());

        public void Exception(string message, Exception exception) => Write(TraceEventType.Error, message + " " + exception);

        public void Flush() => _source.Flush();

        private void Write(TraceEventType type, string message)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}";
            // The event id is always 0, so events differ only by type.
            _source.TraceEvent(type, 0, line);
            if (_isDebugMode)
            {
                // The console gets every message whatever the source level, including Verbose
                // events the source filters out.
                Console.WriteLine($"{_source.Name} {type}: {line}");
            }
        }
    }
}
