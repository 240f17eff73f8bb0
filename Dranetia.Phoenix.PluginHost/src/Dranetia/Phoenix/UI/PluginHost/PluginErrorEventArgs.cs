/*
 * Event data that pairs an error message with an optional exception; the one-argument constructor
 * chains to the two-argument one and passes a null exception.
 */
namespace Dranetia.Phoenix.UI.PluginHost
{
    using System;

    public class PluginErrorEventArgs : EventArgs
    {
        public string Message { get; }
        public Exception Exception { get; }
        public PluginErrorEventArgs(string message)
            : this(message, null)
        {
        }

        public PluginErrorEventArgs(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }
    }
}
