/*
 * Immutable message carrying a cell id with optional digital PTZ crop bounds and zoom level, with
 * value equality over all three fields.
 */
using System;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Notification
{
    public class DigitalPtzBoundsChangedMessage
    {
        public Guid CellId { get; }
        public Rect? CropBounds { get; }
        public double? ZoomLevel { get; }

        public DigitalPtzBoundsChangedMessage(Guid cellId, Rect? cropBounds = null, double? zoomLevel = null)
        {
            this.CellId = cellId;
            this.CropBounds = cropBounds;
            this.ZoomLevel = zoomLevel;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DigitalPtzBoundsChangedMessage;
            if (other != null)
            {
                // Nullable Equals treats two nulls as equal and a null and a value as unequal.
                return this.CellId.Equals(other.CellId) && this.CropBounds.Equals(other.CropBounds) && this.ZoomLevel.Equals(other.ZoomLevel);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the same three fields Equals compares, so equal messages always hash
            // equally.
            var hashCode = 1563479698;
            hashCode = hashCode * -1521134295 + CellId.GetHashCode();
            hashCode = hashCode * -1521134295 + CropBounds.GetHashCode();
            hashCode = hashCode * -1521134295 + ZoomLevel.GetHashCode();
            return hashCode;
        }
    }
}
