/*
 * A drag object carrying a format type and data, plus a settable cancel flag that is false until
 * set.
 */
using System;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    public class SeDragObject : DragObject
    {
        private bool _isCancelled;

        public SeDragObject(Type format, object data) : base(format, data)
        {
        }

        public bool IsCancelled
        {
            get { return _isCancelled; }
            set { _isCancelled = value; }
        }
    }
}
