/*
 * Event data that carries a selected export clip to its handlers.
 */
using System;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.Controls.ExportPlayback
{
    public class ClipSelectedEventArgs : EventArgs
    {
        public ExportClipModel Clip { get; set; }
    }
}
