using System;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    /// <summary>
    /// EventArgs used to notify the PlayerViewModel a Clip is about to end.
    /// </summary>
    public class ClipChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The next Clip that will be played.
        /// </summary>
        public ExportClipModel NewClipFileInfo { get; }

        /// <summary>
        /// Creates a new instance of <cref ref="ClipChangedEventArgs"/> with the 
        /// supplied ExportClipModel.
        /// </summary>
        /// <param name="newClip">
        /// The ExportClipModel that will be shown next.
        /// </param>
        public ClipChangedEventArgs(ExportClipModel newClip, Guid cellId)
        {
            // Both values are fixed at construction. AddPlayParameter is the only settable member,
            // so a handler can attach one.
            NewClipFileInfo = newClip;
            CellId = cellId;
        }

        /// <summary>
        /// Play parameters that need to be added to the PlayerCell before it starts playing
        /// the newClip.  Allows the main view model to facilitate player KVS at clip boundries.
        /// </summary>
        public PlayParameter AddPlayParameter { get; set; }

        /// <summary>
        /// Identifies the player cell that the clip change applies to, as given by whoever raises
        /// the event.
        /// </summary>
        public Guid CellId { get; }
    }
}
