/*
 * Event payload carrying one ExportClipModel; the property stays settable after construction.
 */
using System;

namespace Dranetia.Phoenix.UI.Exports
{
    //Boiler plate event arg for Export
    public class ExportClipEventArgs : EventArgs
    {
        public ExportClipModel ExportClip { get; set; } 

        public ExportClipEventArgs(ExportClipModel exportClip)
        {
            ExportClip = exportClip;
        }
    }
}
