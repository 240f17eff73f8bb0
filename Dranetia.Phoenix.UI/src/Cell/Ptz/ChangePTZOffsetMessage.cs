/*
 * Carries a PTZ X/Y offset for one cell as an MvvmLight message. Clone builds a new message from
 * the same three values, so later changes to either copy's settable properties don't affect the
 * other.
 */
using System;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public class ChangePTZOffsetMessage : MessageBase, ICloneable
    {
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public Guid CellId { get; set; }

        public ChangePTZOffsetMessage(double xOffset, double yOffset, Guid cellId)
        {
            XOffset = xOffset;
            YOffset = yOffset;
            CellId = cellId;
        }

        public object Clone()
        {
            return new ChangePTZOffsetMessage(XOffset, YOffset, CellId);
        }
    }
}
