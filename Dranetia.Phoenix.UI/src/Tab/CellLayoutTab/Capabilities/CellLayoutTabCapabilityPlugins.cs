/*
 * Forwards plugin queries and shutdown for a cell layout tab to the TabViewModel. The success
 * callback and the cancelClose flag, which defaults to true, are passed through unchanged, and the
 * TabViewModel's task is returned.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Tab.Capabilities;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    using System;

    public class CellLayoutTabCapabilityPlugins : CellLayoutTabCapability, ITabCapabilityPlugins
    {
        public CellLayoutTabCapabilityPlugins(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public bool ContainsPlugin()
        {
            return this.TabViewModel.ContainsPlugin();
        }

        public Task ShutdownPlugins(Action successAction, bool cancelClose = true)
        {
            return this.TabViewModel.ShutdownPlugins(successAction, cancelClose);
        }
    }
}
