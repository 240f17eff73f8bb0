using System;
using System.Linq;

namespace Dranetia.Phoenix.UI.PluginHost
{
    // Represents an exception that occurred in a plugin process.
    // The PluginHost creates an instance of this exception when it receives an IpcException
    // from the plugin. The userMessage is a simple error message while exceptionText includes
    // the full text of the exception.
    internal class PluginException : Exception
    {
        private readonly string _fullExceptionText;

        /// <summary>
        /// Message carries the short userMessage, while the full plugin text is kept apart for
        /// ToString.
        /// </summary>
        public PluginException(string userMessage, string fullExceptionText) : base(userMessage)
        {
            _fullExceptionText = fullExceptionText;
        }

        public override string ToString()
        {
            // Replaces the base output, so the local message and stack trace do not appear.
            return $"Plugin exception: {_fullExceptionText}";
        }
    }
}
