// Stand-in for GongSolutions.Wpf.DragDrop's DropTargetAdorners: the two built-in markers.
using System;
using System.Windows;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DropTargetAdorners
    {
        public static Type Highlight => typeof(DropTargetHighlightAdorner);

        public static Type Insert => typeof(DropTargetInsertionAdorner);
    }

    /// <summary>
    /// Outlines the item under the drop.
    /// </summary>
    public class DropTargetHighlightAdorner : DropTargetAdorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (DropInfo?.VisualTargetItem != null)
            {
                Rect rect = new Rect(DropInfo.VisualTargetItem.TranslatePoint(new Point(), AdornedElement), DropInfo.VisualTargetItem.RenderSize);
                drawingContext.DrawRectangle(null, new Pen(Brushes.Gray, 2), rect);
            }
        }
    }

    /// <summary>
    /// Marks where in a list the drop would insert.
    /// </summary>
    public class DropTargetInsertionAdorner : DropTargetAdorner
    {
        public DropTargetInsertionAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (DropInfo?.VisualTargetItem != null)
            {
                Point origin = DropInfo.VisualTargetItem.TranslatePoint(new Point(), AdornedElement);
                // Always a horizontal line, even for items laid out side by side, while the real
                // adorner follows VisualTargetOrientation.
                double y = DropInfo.InsertPosition.HasFlag(RelativeInsertPosition.AfterTargetItem) ? origin.Y + DropInfo.VisualTargetItem.RenderSize.Height : origin.Y;
                drawingContext.DrawLine(new Pen(Brushes.Gray, 2), new Point(origin.X, y), new Point(origin.X + DropInfo.VisualTargetItem.RenderSize.Width, y));
            }
        }
    }
}
