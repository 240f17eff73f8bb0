using System;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    /// <summary>
    /// Optional argument for the before drop method.
    /// </summary>
    public class BeforeDropArgs : EventArgs
    {
        /// <summary>
        /// False by default; a handler sets it to ask that the drop be stopped.
        /// </summary>
        public bool CancelDrop { get; set; }

        public BeforeDropArgs()
        {
            CancelDrop = false;
        }
    }
}
