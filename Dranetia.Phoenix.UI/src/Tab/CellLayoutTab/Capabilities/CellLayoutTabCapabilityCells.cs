/*
 * Gives tab-level code access to the cell layout tab's cells by forwarding each member to the
 * TabViewModel. This covers the cell list, the current grid layout, lookup by tab cell, and
 * bookmark and source drops onto a cell. Unlike SelectedCell, these members do not guard against a
 * null TabViewModel.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilityCells : CellLayoutTabCapability, ITabCapabilityCells
    {
        public IEnumerable<CellViewModelBase> CellViewModels => this.TabViewModel.CellViewModels;
        public ISerCellGridDefinition CurrentLayout => this.TabViewModel.CurrentLayout;

        /// <summary>
        /// Returns whatever TabViewModel.GetCellViewModel finds for the given tab cell.
        /// </summary>
        public CellViewModelBase GetCellViewModel(ITabCell cellInfo)
        {
            return this.TabViewModel.GetCellViewModel(cellInfo);
        }

        public CellLayoutTabCapabilityCells(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cell)
        {
            this.TabViewModel.HandleBookmarkListDrop(bookmark, cell);
        }

        /// <summary>
        /// The dropped source list and the target cell are passed through unchanged.
        /// </summary>
        public void HandleSourceListDrop(IList<IDataSourceStartInfo> dataSources, CellViewModelBase cell)
        {
            this.TabViewModel.HandleSourceListDrop(dataSources, cell);
        }
    }
}
