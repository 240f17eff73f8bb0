/*
 * Null cells capability: the cell list, layout and per-cell lookup all return null, and the
 * bookmark and source drop handlers do nothing. Code that enumerates CellViewModels or reads
 * CurrentLayout must handle null or check IsSupported first.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public class NullTabCapabilityCells : NullTabCapability, ITabCapabilityCells
    {
        public IEnumerable<CellViewModelBase> CellViewModels => null;
        public ISerCellGridDefinition CurrentLayout => null;
        public CellViewModelBase GetCellViewModel(ITabCell cellInfo) => null;

        public void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cell)
        {
        }

        public void HandleSourceListDrop(IList<IDataSourceStartInfo> dataSources, CellViewModelBase cell)
        {
        }
    }
}
