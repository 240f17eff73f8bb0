/*
 * Control order that loads a content plugin into the cell with the stored index, first writing the
 * saved plugin state onto the cell's CellInfo.
 */
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class LoadContentPluginOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly IPluginStartInfo _pluginStartInfo;
        private readonly string _pluginState;

        public LoadContentPluginOrder(int cellIndex, IPluginStartInfo pluginStartInfo, string pluginState)
        {
            _cellIndex = cellIndex;
            _pluginStartInfo = pluginStartInfo;
            _pluginState = pluginState;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            var cell = GetViewModelByIndex<CellViewModelBase>(_cellIndex, tabViewModel);
            // The state is set before LoadPlugin, so it is already on the cell when loading
            // starts.
            cell.CellInfo.PluginState = _pluginState;

            tabViewModel.LoadPlugin(cell, _pluginStartInfo);

            // Completes with true at once; LoadPlugin's outcome is not reported back.
            return Task.FromResult(true);
        }

        public override string ToString()
        {
            // Reads ID and Key from the start info, so ToString needs a non-null start info.
            return
                $"{nameof(LoadContentPluginOrder)} - Cell: {_cellIndex}, PluginID: {_pluginStartInfo.ID}, PluginKey: {_pluginStartInfo.Key}";
        }
    }
}
