/*
 * Message object pairing a plugin's start info with the cell view model it is meant for; the
 * constructor sets both, and both stay publicly settable.
 */
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    public class LoadPluginMessage
    {
        public IPluginStartInfo Plugin { get; set; }
        public CellViewModelBase Cell { get; set; }

        public LoadPluginMessage(IPluginStartInfo plugin, CellViewModelBase cell)
        {
            Plugin = plugin;
            Cell = cell;
        }
    }
}
