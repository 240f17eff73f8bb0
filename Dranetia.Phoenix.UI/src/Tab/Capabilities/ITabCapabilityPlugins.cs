/*
 * Tab capability that reports whether the tab holds a plugin and shuts plugins down
 * asynchronously; cancelClose defaults to true.
 */
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public interface ITabCapabilityPlugins : ITabCapability
    {
        bool ContainsPlugin();
        Task ShutdownPlugins(Action successAction, bool cancelClose = true);
    }
}
