/*
 * Tab capability that exposes the tab's cell view models and current layout, and finds the cell
 * view model for a tab cell. It also handles drops onto a given cell from the bookmark list and
 * from the source list. A source list drop carries a list of data source start infos, so one drop
 * can bring several sources.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public interface ITabCapabilityCells : ITabCapability
    {
        IEnumerable<CellViewModelBase> CellViewModels { get; }
        ISerCellGridDefinition CurrentLayout { get; }

        CellViewModelBase GetCellViewModel(ITabCell cellInfo);

        void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cell);

        void HandleSourceListDrop(IList<IDataSourceStartInfo> dataSources, CellViewModelBase cell);
    }
}
