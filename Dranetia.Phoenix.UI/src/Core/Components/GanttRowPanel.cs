using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Core.Components
{
/// <summary>
/// GanttRowPanel is a panel that arranges its children in a timeline.  Each child specifies its start and end time
/// via attached properties.  Child entries that do not overlap the timeline are hidden.  Child entries that start
/// before the timeline or end after the timeline are clipped.
/// </summary>
public class GanttRowPanel : Panel
{
    /// <summary>
    /// Identifies the <see cref="GanttRowPanel.StartTime"/> attached dependency property.
    /// </summary>
    public static readonly DependencyProperty StartTimeProperty = DependencyProperty.RegisterAttached("StartTime",
      typeof(DateTime),
      typeof(GanttRowPanel),
      new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsParentArrange));

    /// <summary>
    /// Identifies the <see cref="GanttRowPanel.EndTime"/> attached dependency property.
    /// </summary>
    public static readonly DependencyProperty EndTimeProperty = DependencyProperty.RegisterAttached("EndTime",
      typeof(DateTime),
      typeof(GanttRowPanel),
      new FrameworkPropertyMetadata(DateTime.MaxValue, FrameworkPropertyMetadataOptions.AffectsParentArrange));

    /// <summary>
    /// Identifies the <see cref="GanttRowPanel.TimelineStart"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TimelineStartProperty = DependencyProperty.Register("TimelineStart",
      typeof(DateTime),
      typeof(GanttRowPanel),
      new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// Identifies the <see cref="GanttRowPanel.TimelineEnd"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TimelineEndProperty = DependencyProperty.Register("TimelineEnd",
      typeof(DateTime),
      typeof(GanttRowPanel),
      new FrameworkPropertyMetadata(DateTime.MaxValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// Each panel instance gets its own random id.
    /// </summary>
    private readonly string _instanceId = Guid.NewGuid().ToString();

    /// Gets the value of the StartTime attached property for the specified object.
    public static DateTime GetStartTime(DependencyObject obj) => (DateTime)obj.GetValue(StartTimeProperty);

    /// Sets the value of the StartTime attached property for the specified object.
    public static void SetStartTime(DependencyObject obj, DateTime value)
    {
        obj.SetValue(StartTimeProperty, value);
    }

    /// Gets the value of the EndTime attached property for the specified object.
    public static DateTime GetEndTime(DependencyObject obj) => (DateTime)obj.GetValue(EndTimeProperty);

    /// Sets the value of the EndTime attached property for the specified object.
    public static void SetEndTime(DependencyObject obj, DateTime value)
    {
        obj.SetValue(EndTimeProperty, value);
    }

    public DateTime TimelineStart
    {
        get => (DateTime)this.GetValue(TimelineStartProperty);
        set => this.SetValue(TimelineStartProperty, value);
    }

    public DateTime TimelineEnd
    {
        get => (DateTime)this.GetValue(TimelineEndProperty);
        set => this.SetValue(TimelineEndProperty, value);
    }

    /// <summary>
    /// Children are measured so they have a desired size, but the panel itself asks for no space
    /// and takes whatever its parent gives. The computed height is not returned.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        // Compute desired height.
        double desiredHeight = double.PositiveInfinity;
        foreach (UIElement child in this.Children)
        {
            child.Measure(availableSize);
            double h = child.DesiredSize.Height;
            if (!double.IsPositiveInfinity(h))
            {
                desiredHeight = double.IsPositiveInfinity(desiredHeight) ? h : Math.Max(desiredHeight, h);
            }
        }

        return new Size(0, 0);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // Zero width would make ticks per pixel infinite, so arranging is skipped.
        if (finalSize.Width == 0)
        {
            Log.Debug("GanttRowPanel.ArrangeOverride: zero width");
            return finalSize;
        }

        TimeSpan timelineDuration = this.TimelineEnd - this.TimelineStart;
        // Timeline ticks per horizontal pixel. For example, a one-hour timeline (36,000,000,000
        // ticks) across 600 pixels gives 60,000,000 ticks, or 6 seconds, per pixel.
        double ticksPerPixel = timelineDuration.Ticks / finalSize.Width;

        foreach (UIElement child in this.Children)
        {
            // Every child is placed relative to the same timeline start and scale.
            this.ArrangeChild(child, this.TimelineStart, ticksPerPixel, finalSize);
        }

        return finalSize;
    }

    private void ArrangeChild(UIElement child,
      DateTime timelineStart,
      double ticksPerPixel,
      Size availableSpace)
    {
        var childPlacementInfo = new GanttRowPanelChildPlacementInfo();
        childPlacementInfo.TicksPerPixel = ticksPerPixel;

        // START define childStartTime, childEndTime
        childPlacementInfo.ChildStartTime = GetStartTime(child);
        childPlacementInfo.ChildEndTime = GetEndTime(child);
        childPlacementInfo.Height = availableSpace.Height;

        // A child counts as overlapping when any part of its span touches the timeline, including
        // a span that only touches the start or end exactly.
        if (childPlacementInfo.ChildEndTime < this.TimelineStart ||
      childPlacementInfo.ChildStartTime > this.TimelineEnd)
        {
            // This GanttRowPanel child doesn't overlap the specified timeline range.  Hide it.
            child.Visibility = Visibility.Collapsed;
        }
        else
        {
            // This GanttRowPanel child overlaps the specified timeline range.  Clip it to the timeline range.
            child.Visibility = Visibility.Visible;
            // Only one side is clamped here. A child that spans both ends keeps its original end
            // time, and its width is then limited by the maxWidth check below.
            if (childPlacementInfo.ChildStartTime < this.TimelineStart)
            {
                childPlacementInfo.ChildStartTime = this.TimelineStart;
            }
            else if (childPlacementInfo.ChildEndTime > this.TimelineEnd)
            {
                childPlacementInfo.ChildEndTime = this.TimelineEnd;
            }
        }

        // Collapsed children still pass through this arithmetic and are arranged with their
        // unclamped times.
        childPlacementInfo.ChildOffset = childPlacementInfo.ChildStartTime - timelineStart;
        childPlacementInfo.ChildDuration = childPlacementInfo.ChildEndTime - childPlacementInfo.ChildStartTime;
        // END define childStartTime, childEndTime, childDuration

        // START convert childOffset, childDuration to pixels
        childPlacementInfo.Offset = childPlacementInfo.ChildOffset.Ticks / ticksPerPixel;
        // Example: with 6 seconds per pixel, a child starting 1 minute into the timeline and
        // lasting 30 seconds gets Offset 10 and Width 5.
        childPlacementInfo.Width = childPlacementInfo.ChildDuration.Ticks / ticksPerPixel;
        // END convert childOffset, childDuration to pixels

        // START clip Width if width is too big
        double maxWidth = availableSpace.Width - childPlacementInfo.Offset;
        // Stops a child from drawing past the right edge of the panel.
        if (childPlacementInfo.Width > maxWidth)
        {
            childPlacementInfo.Width = maxWidth;
        }
        // END clip Width if width is too big

        // START fixup width if it's too small
        var frameworkChild = child as FrameworkElement;
        if ((frameworkChild != null) && (frameworkChild.MinWidth != double.NaN))
        {
            // MinWidth is applied after the right-edge clip, so a short child at the edge can
            // still extend past the panel.
            childPlacementInfo.Width = Math.Max(childPlacementInfo.Width, frameworkChild.MinWidth);
        }
        // END fixup width if it's too small

        this.ArrangeChild(child, childPlacementInfo);
    }

    /// <summary>
    /// Override this to change how the final rectangle is applied. Every child fills the full row
    /// height, starting at y = 0.
    /// </summary>
    protected virtual void ArrangeChild(UIElement child, GanttRowPanelChildPlacementInfo childPlacementInfo)
    {
        // START Specify childRect
        try
        {
            child.Arrange(new Rect(childPlacementInfo.Offset, 0, childPlacementInfo.Width, childPlacementInfo.Height));
        }
        catch (Exception ex)
        {
            // Arrange failures are logged with the full placement details and do not stop the
            // other children from being arranged.
            Log.WarnException(childPlacementInfo.ToString(), ex);
        }
        // END Specify childRect
    }
}

public class GanttRowPanelChildPlacementInfo
{
    public DateTime ChildStartTime { get; set; }

    public DateTime ChildEndTime { get; set; }

    public TimeSpan ChildOffset { get; set; }

    public TimeSpan ChildDuration { get; set; }

    public double Offset { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }

    public double TicksPerPixel { get; set; }

    /// <summary>
    /// Two nulls compare equal, while one null and one non-null compare unequal. Double fields are
    /// compared by value through object.Equals.
    /// </summary>
    public static bool Equals(GanttRowPanelChildPlacementInfo obj1, GanttRowPanelChildPlacementInfo obj2)
    {
        if (null != obj1 && null != obj2)
        {
            return DateTime.Equals(obj1.ChildStartTime, obj2.ChildStartTime) &&
                   DateTime.Equals(obj1.ChildEndTime, obj2.ChildEndTime) &&
                   TimeSpan.Equals(obj1.ChildOffset, obj2.ChildOffset) &&
                   TimeSpan.Equals(obj1.ChildDuration, obj2.ChildDuration) && object.Equals(obj1.Offset, obj2.Offset) &&
                   object.Equals(obj1.Width, obj2.Width) && object.Equals(obj1.Height, obj2.Height) &&
                   object.Equals(obj1.TicksPerPixel, obj2.TicksPerPixel);
        }

        if (null == obj1 && null == obj2)
        {
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        // Times are shown in local time, to make the logged warning easier to read.
        return $"ChildStartTime={this.ChildStartTime.ToLocalTime()}; ChildEndTime={this.ChildEndTime.ToLocalTime()}; ChildOffset={this.ChildOffset}; ChildDuration={this.ChildDuration}; Offset={this.Offset}; Width={this.Width}; Height={this.Height}; TicksPerPixel={this.TicksPerPixel}";
    }
}
}
