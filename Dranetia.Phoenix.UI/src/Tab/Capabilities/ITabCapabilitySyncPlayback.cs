/*
 * Extends the cells capability with sync playback groups: toggling sync for all cells, backing up
 * the sync state, and testing whether a cell is a member.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public interface ITabCapabilitySyncPlayback : ITabCapabilityCells
    {
        void ExecuteToggleSyncAllPlaybackGroupCommand();

        void BackupSyncPlaybackState();

        bool IsMemberOfSyncPlaybackGroup(ITabCell cell);
    }
}
