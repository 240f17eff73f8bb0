/*
 * Base for cell layout capabilities: it keeps the tab view model and exposes the tab's selected
 * cell, with IsSupported true.
 */
using Dranetia.Phoenix.UI.Tab.Capabilities;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    using Dranetia.Phoenix.UI.Cell;

    public abstract class CellLayoutTabCapability : ITabCapability
    {
        protected CellLayoutTabCapability(TabViewModel tabViewModel)
        {
            this.TabViewModel = tabViewModel;
        }

        protected TabViewModel TabViewModel { get; }
        /// <summary>
        /// Re-queried on every read; null when the tab view model is null or no cell is selected.
        /// </summary>
        protected CellViewModelBase SelectedCell => this.TabViewModel?.GetSelectedCellViewModel();
        public bool IsSupported => true;
    }
}
