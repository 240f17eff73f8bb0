/*
 * Sync playback capability for a cell layout tab. The cell list, layout, lookup and drop handling
 * forward to the TabViewModel as in the cells capability. The sync-specific members back up sync
 * state, test whether a cell belongs to the sync group, and toggle syncing across the tab.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilitySyncPlayback : CellLayoutTabCapability, ITabCapabilitySyncPlayback
    {
        public IEnumerable<CellViewModelBase> CellViewModels => this.TabViewModel.CellViewModels;
        public ISerCellGridDefinition CurrentLayout => this.TabViewModel.CurrentLayout;

        public CellViewModelBase GetCellViewModel(ITabCell cellInfo)
        {
            return this.TabViewModel.GetCellViewModel(cellInfo);
        }

        public CellLayoutTabCapabilitySyncPlayback(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public void BackupSyncPlaybackState()
        {
            // Backs up only when a current sync manager exists and sync mode is on. The
            // HasCurrentSyncPlaybackManager check comes first because the second condition reads
            // that manager.
            if (this.TabViewModel.HasCurrentSyncPlaybackManager() && this.TabViewModel.CurrentSyncPlaybackManager.IsSyncModeEnabled)
            {
                try
                {
                    // The manager's state is saved before the tab's, so if the manager throws, the
                    // tab backup is skipped.
                    this.TabViewModel.CurrentSyncPlaybackManager.BackupSyncPlaybackState();

                    this.TabViewModel.BackupSyncPlaybackState();
                }
                catch (Exception ex)
                {
                    // Failures are logged as warnings and not rethrown, so the caller carries on.
                    Log.WarnException(ex);
                }
            }
        }
        public bool IsMemberOfSyncPlaybackGroup(ITabCell cell)
        {
            var videoCellViewModel = this.TabViewModel.GetCellViewModel(cell) as VideoCellViewModelBase;
            // False when the cell has no view model, is not a video cell or has no sync manager;
            // == true turns those nulls into false.
            return videoCellViewModel?.SyncPlaybackManager
                ?.IsMemberOfSyncPlaybackGroup(videoCellViewModel) == true;
        }

        public void ExecuteToggleSyncAllPlaybackGroupCommand()
        {
            this.TabViewModel.ExecuteToggleSyncAllPlaybackGroupCommand();
        }

        public void HandleBookmarkListDrop(BookmarkModel bookmark, CellViewModelBase cell)
        {
            this.TabViewModel.HandleBookmarkListDrop(bookmark, cell);
        }

        public void HandleSourceListDrop(IList<IDataSourceStartInfo> dataSources, CellViewModelBase cell)
        {
            this.TabViewModel.HandleSourceListDrop(dataSources, cell);
        }
    }
}
