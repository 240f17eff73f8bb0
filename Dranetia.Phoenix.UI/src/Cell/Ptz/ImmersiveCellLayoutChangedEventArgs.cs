/*
 * Event data that carries the new CellLayout of an immersive cell.
 */
using System;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public class ImmersiveCellLayoutChangedEventArgs : EventArgs
    {
        public ImmersiveCellLayoutChangedEventArgs(CellLayout layout)
        {
            Layout = layout;
        }

        public CellLayout Layout { get; }
    }
}
