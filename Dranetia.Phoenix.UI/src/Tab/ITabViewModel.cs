/*
 * Read-only view of a tab: its cell view models, a task that tracks loading, and an asynchronous
 * call that loads video into a cell.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Tab
{
    public interface ITabViewModel
    {
        IReadOnlyList<CellViewModelBase> CellViewModels { get; }
        Task LoadingTask { get; }

        /// <summary>
        /// Only the cell and data source id are required. By default the call selects the cell and
        /// sends a collab tab notification, applies no rotation, uses an unknown storage source,
        /// leaves maximize, PTZ and full view off, and restores no playback state.
        /// </summary>
        Task LoadVideo(CellViewModelBase cell, string dataSourceId, bool autoMaximizeMode = false, bool autoPtzMode = false, 
            Dranetia.Serenity.Interfaces.Custom.ISerPlaybackState singlePlaybackStateToRestore = null, 
            bool sendCollabTabNotification = true,
            Dranetia.Phoenix.DataTypes.Video.VideoRotation rotation = Dranetia.Phoenix.DataTypes.Video.VideoRotation.Rotate0,
            bool selectCell = true,
            Dranetia.Serenity.Interfaces.Custom.StorageSource dataStorageSource = Dranetia.Serenity.Interfaces.Custom.StorageSource.Unknown,
            bool fullView = false);
    }
}
