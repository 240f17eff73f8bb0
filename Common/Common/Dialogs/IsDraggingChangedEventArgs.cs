using System;

namespace Dranetia.Phoenix.Common.Dialogs
{
    public class IsDraggingChangedEventArgs : EventArgs
    {
        public IsDraggingChangedEventArgs(bool isDragging)
        {
            IsDragging = isDragging;
        }

        public bool IsDragging { get; }
    }
}
