/*
 * Holds one thumbnail slot in the strip: its Image, its layout rectangle, its parent element, and
 * the time range it covers. SetParentPanelPlacementInfo derives that range from the rectangle's
 * pixels and the parent panel's start time and ticks per pixel. It also derives a wider range
 * padded by three spans on each side.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class ImagePlacementModel
    {
        public ImagePlacementModel(
            Image image,
            Rect rect,
            UIElement parent,
            GanttRowPanelChildPlacementInfo parentPanelPlacementInfo)
        {
            HasThumbnail = false;
            Image = image;
            Image.Name = "ThumbnailImage";
            Rect = rect;
            Parent = parent;

            SetParentPanelPlacementInfo(parentPanelPlacementInfo);
        }

        public UIElement Parent { get; set; }
        public Image Image { get; set; }
        public Rect Rect { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime StartTimeWithBuffer { get; set; }
        public DateTime EndTimeWithBuffer { get; set; }

        public TimeSpan Span { get; set; }
        public bool HasThumbnail { get; set; }

        public void SetParentPanelPlacementInfo(GanttRowPanelChildPlacementInfo parentPanelPlacementInfo)
        {
            if (parentPanelPlacementInfo == null) { return; }

            // With one second per pixel (10,000,000 ticks) and a slot at left 84 and width 42, the
            // slot covers 84 s to 126 s after the child start. That gives a 42 s span and a 126 s
            // buffer on each side.
            long startTicks = parentPanelPlacementInfo.ChildStartTime.Ticks + (long)(Rect.Left * parentPanelPlacementInfo.TicksPerPixel);
            long endTicks = startTicks + (long)(Rect.Width * parentPanelPlacementInfo.TicksPerPixel);
            StartTime = new DateTime(startTicks, DateTimeKind.Utc);
            EndTime = new DateTime(endTicks, DateTimeKind.Utc);
            Span = EndTime - StartTime;

            // Very narrow slots or zoomed-in scales are widened to cover at least one second.
            if (Span.TotalSeconds < 1)
            {
                EndTime = StartTime.AddSeconds(1);
                Span = EndTime - StartTime;
            }

            long ticksBuffer = Span.Ticks * 3;
            startTicks = startTicks - ticksBuffer;
            endTicks = endTicks + ticksBuffer;
            StartTimeWithBuffer = new DateTime(startTicks, DateTimeKind.Utc);
            EndTimeWithBuffer = new DateTime(endTicks, DateTimeKind.Utc);
        }

        public override string ToString()
        {
            return $"StartTime={StartTime.ToLocalTime()}; EndTime={EndTime.ToLocalTime()}; HasThumbnail={HasThumbnail}";
        }
    }
}
