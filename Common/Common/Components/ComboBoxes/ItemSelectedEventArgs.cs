using System;

namespace Dranetia.Phoenix.Common.Components.ComboBoxes
{
    /// <summary>
    /// The item a user picked from a combo box's list.
    /// </summary>
    public class ItemSelectedEventArgs : EventArgs
    {
        public ItemSelectedEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
