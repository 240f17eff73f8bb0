using System;

namespace Dranetia.Phoenix.PluginHost.Host.Core
{
    /// <summary>
    /// An object reachable across app domains whose remoting lease never runs out, so it lives as
    /// long as the process holds it.
    /// </summary>
    public abstract class MarshalByRefNoCleanup : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
