/*
 * Plugin capability that reports no plugin. ShutdownPlugins returns a completed task without ever
 * invoking successAction, whatever cancelClose is.
 */
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public class NullTabCapabilityPlugins : NullTabCapability, ITabCapabilityPlugins
    {
        /// <inheritdoc />
        public bool ContainsPlugin() => false;

        /// <inheritdoc />
        public Task ShutdownPlugins(Action  successAction, bool cancelClose = true) => Task.CompletedTask;
    }
}
