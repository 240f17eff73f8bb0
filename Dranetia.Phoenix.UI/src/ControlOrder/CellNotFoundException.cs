/*
 * Exception thrown by TabControlOrder.GetViewModelByIndex when no cell of the requested type has
 * the requested index. It adds nothing beyond the standard constructors.
 */
using System;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class CellNotFoundException : Exception
    {
        public CellNotFoundException()
        {
        }

        public CellNotFoundException(string message)
            : base(message)
        {
        }

        public CellNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
