using System;
using Dranetia.Phoenix.Interfaces.Log;

namespace Dranetia.Phoenix.Common.Logging
{
    /// <summary>
    /// The container's <see cref="ILogger"/>: writes through <see cref="Log"/>.
    /// </summary>
    public class Logger : ILogger
    {
        public void Debug(string message) => Log.Debug(message);

        public void Info(string message) => Log.Info(message);

        public void Warn(string message) => Log.Warn(message);

        public void Error(string message) => Log.Error(message);

        /// <summary>
        /// The exception's Message becomes the text, so it appears twice: alone, then inside the
        /// exception's text.
        /// </summary>
        public void Exception(Exception exception) => Log.Error(exception.Message, exception);

        public void Exception(string message, Exception exception) => Log.Error(message, exception);

        /// <summary>
        /// Closes the log file; the next line reopens it.
        /// </summary>
        public void Flush() => Log.Stop();
    }
}
