using System;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Carries the layout the view switched to.
    /// </summary>
    public class CellLayoutChangedEventArgs : EventArgs
    {
        public CellLayoutChangedEventArgs(CellLayout layout)
        {
            Layout = layout;
        }

        public CellLayout Layout { get; }
    }
}
