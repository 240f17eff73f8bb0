using System;
using Dranetia.Phoenix.Interfaces.Log;

namespace Dranetia.Phoenix.Common.Logging
{
    /// <summary>
    /// Writes every message to the console, one line each: the plugin container process logs
    /// there.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void Debug(string message) => Write("DEBUG", message);

        public void Info(string message) => Write("INFO", message);

        public void Warn(string message) => Write("WARN", message);

        public void Error(string message) => Write("ERROR", message);

        /// <summary>
        /// A null exception writes an ERROR line with no text instead of throwing.
        /// </summary>
        public void Exception(Exception exception) => Write("ERROR", exception?.ToString());

        /// <summary>
        /// A null exception leaves the message with a trailing space.
        /// </summary>
        public void Exception(string message, Exception exception) => Write("ERROR", message + " " + exception);

        public void Flush() => Console.Out.Flush();

        private static void Write(string level, string message)
        {
            // Local time only, with no date.
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} {message}");
        }
    }
}
