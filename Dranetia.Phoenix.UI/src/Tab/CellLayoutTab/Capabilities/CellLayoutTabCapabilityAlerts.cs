/*
 * Loads an alert into a cell layout tab by moving playback to the alert's timestamp. It waits
 * until the tab has finished loading, then collects the cells that can play back. A single cell is
 * seeked directly through its own playback manager. When there are several cells, they are first
 * joined into the sync playback group, so that one seek and pause through the sync manager covers
 * them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilityAlerts : CellLayoutTabCapability, ITabCapabilityAlerts
    {
        public CellLayoutTabCapabilityAlerts(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public async Task LoadAlert(IAlert alert, SyncPlaybackBarViewModel syncPlaybackBarViewModel)
        {
            //Wait for a tab to load.
            var tab = this.TabViewModel;
            // Polls every 100 ms until the tab reports it has finished loading.
            while (!tab.IsFinishedLoading)
            {
                await Task.Delay(100);
            }

            var cellViewModels = tab.CellViewModels.OfType<ICanDoPlayback>().ToList();
            // Covers zero or one playback cell. With none, FirstOrDefault gives null and nothing
            // is seeked. Example: one playback-capable cell among other cells gives a count of 1
            // and takes this branch.
            if (cellViewModels.Count <= 1)
            {
                var playbackTabCellViewModel = cellViewModels.FirstOrDefault();
                var playbackControlManager = playbackTabCellViewModel?.GetCurrentPlaybackManager();
                if (playbackControlManager != null)
                {
                    await playbackControlManager.Seek(alert.Timestamp);
	                await playbackControlManager.Play(false); // Autopauses the player
                }
            }
            else
            {
                // With two or more cells, nothing happens unless both the sync bar and its manager
                // are present.
                if (syncPlaybackBarViewModel != null)
                {
                    var syncPlaybackManager = syncPlaybackBarViewModel.SyncPlaybackManager;
                    if (syncPlaybackManager != null)
                    {
                        // The sync bar is pointed at this tab before any cell joins its group.
                        syncPlaybackBarViewModel.CurrentTabViewModel = tab;

                        foreach (var playbackTabCellViewModel in cellViewModels)
                        {
                            if (playbackTabCellViewModel != null)
                            {
                                await syncPlaybackBarViewModel.JoinSyncPlaybackGroup(playbackTabCellViewModel);
                            }
                        }

                        // Seeks through the sync manager once rather than through each cell's own
                        // manager.
                        await syncPlaybackManager.Seek(alert.Timestamp);
	                    await syncPlaybackManager.Play(false); // Autopauses the players
                    }
                }
            }
        }
    }
}
