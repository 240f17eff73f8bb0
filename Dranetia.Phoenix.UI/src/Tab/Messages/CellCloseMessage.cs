using Dranetia.Phoenix.UI.Cell;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that requests a cell close operation.
    /// </summary>
    public class CellCloseMessage : MessageBase
    {
        /// <summary>
        /// Gets the cell that needs to be closed.
        /// </summary>
        public CellViewModelBase Cell { get; private set; }

        /// <summary>
        /// This, if true, will instruct TabViewModel to create a backup of its sync playback state associated
        /// with the currently selected cell. This syncplayback state snapshot is used as the default syncplayback
        /// state for cells newly selected sometime after the associated cell gets closed, the next time the user
        /// enters syncplayback mode.
        /// </summary>
        public bool BackupSyncplaybackState { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="CellCloseMessage"/> class.
        /// </summary>
        /// <param name="cell">The associated cell.</param>  
        /// <param name="backupSyncplaybackState">This is a value for <see cref="BackupSyncplaybackState"/></param>
        public CellCloseMessage(CellViewModelBase cell, bool backupSyncplaybackState = true)
        {
            // The backup flag defaults to true; pass false to skip the sync playback snapshot for
            // this close.
            Cell = cell;
            BackupSyncplaybackState = backupSyncplaybackState;
        }
    }
}
