/*
 * Synchronized playback capability with no cells: the cell collection, the layout and the per-cell
 * lookup all return null rather than empty values, and no cell counts as a sync group member. The
 * backup, toggle and drop handlers discard their input, so any code enumerating CellViewModels
 * must check for null first.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public class NullTabCapabilitySyncPlayback : NullTabCapability, ITabCapabilitySyncPlayback
    {
        /// <inheritdoc />
        public IEnumerable<CellViewModelBase> CellViewModels => null;

        /// <inheritdoc />
        public ISerCellGridDefinition CurrentLayout => null;

        /// <inheritdoc />
        public CellViewModelBase GetCellViewModel(ITabCell cellInfo) => null;

        /// <inheritdoc />
        public bool IsMemberOfSyncPlaybackGroup(ITabCell cellInfo) => false;

        /// <inheritdoc />
        public void BackupSyncPlaybackState()
        {
        }

        /// <inheritdoc />
        public void ExecuteToggleSyncAllPlaybackGroupCommand()
        {
        }

        /// <inheritdoc />
        public void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cell)
        {
        }

        /// <inheritdoc />
        public void HandleSourceListDrop(IList<IDataSourceStartInfo> dataSources, CellViewModelBase cell)
        {
        }
    }
}
