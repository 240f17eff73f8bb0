/*
 * Carries an ICanShutdown from a plugin's ReadyForShutdown event; ShutdownTask removes that object
 * from its unresponsive list and ignores null.
 */
using System;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    public class ShutdownObjectEventArgs : EventArgs
    {
        private readonly ICanShutdown _shutdownObject;

        public ShutdownObjectEventArgs(ICanShutdown shutdownObject)
        {
            _shutdownObject = shutdownObject;
        }

        public ICanShutdown ShutdownObject
        {
            get { return _shutdownObject; }
        }
    }
}
