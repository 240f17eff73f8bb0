/*
 * Draws a drop-position marker over an items list while an item is dragged: a horizontal line with
 * a small filled rectangle at each end, placed at the edge of the item where the drop would
 * insert. The constructor attaches the adorner to the content of the surrounding ScrollViewer
 * rather than to the list itself. OnRender finds the target container from the drag library's
 * DropInfo, and DrawRectangle adds the end caps. One frozen pen, built once from an application
 * resource, is shared by every instance.
 */
using GongSolutions.Wpf.DragDrop;
using Dranetia.Phoenix.Common.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ClipDragInsertAdorner : DropTargetAdorner
    {
        private const int END_RECT_HEIGHT             = 8;
        private const int END_RECT_WIDTH              = 4;
        private const int END_RECT_OFFSET             = 5;
        private const int LINE_HEIGHT                 = 4;
        /// <summary>
        /// Built once in the static constructor from the ClipDragAdornerBrush resource, 4 units
        /// thick; its brush also fills the end caps.
        /// </summary>
        private static readonly Pen m_Pen;

        public ClipDragInsertAdorner(UIElement adornedElement) : base(GetAdornedElement(adornedElement))
        {
            this.SnapsToDevicePixels = true;
        }

        /// <summary>
        ///     item controls with scroll bars can't be used directly
        /// </summary>
        public static UIElement GetAdornedElement(UIElement child)
        {
            if (child is ScrollViewer)
                return (child as ScrollViewer).Content as UIElement;
            else
                return child.FindVisualParent<ScrollViewer>().Content as UIElement;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Only ItemsControl targets get a marker; any other target leaves the adorner empty.
            if (base.DropInfo.VisualTarget is ItemsControl)
            {
                ItemsControl itemsControl;
                // When hovering an item, the owning ItemsControl is taken from that item's
                // container, so nested lists resolve to the innermost one.
                if (base.DropInfo.VisualTargetItem != null)
                {
                    itemsControl = ItemsControl.ItemsControlFromItemContainer(base.DropInfo.VisualTargetItem);
                }
                else
                {
                    itemsControl = (ItemsControl)base.DropInfo.VisualTarget;
                }

                Point? nullable  = null;
                Point? nullable2 = null;
                double rotation = 0.0;

                if (itemsControl.Items.Count > 0)
                {
                    // InsertIndex can equal Items.Count when dropping after the last item; it is
                    // clamped so a container exists, e.g. 3 items and InsertIndex 3 gives index 2.
                    var index = Math.Min(base.DropInfo.InsertIndex, itemsControl.Items.Count - 1);
                    var visual = (UIElement)itemsControl.ItemContainerGenerator.ContainerFromIndex(index);
                    // If no container exists for that index, both points stay null and nothing is
                    // drawn.
                    if (visual != null)
                    {
                        Rect rect = new Rect(visual.TranslatePoint(new Point(), base.AdornedElement), 
                                             visual.RenderSize);
                        rect.X -= END_RECT_OFFSET;
                        rect.Width += END_RECT_OFFSET * 2;

                        if (base.DropInfo.VisualTargetOrientation == System.Windows.Controls.Orientation.Vertical)
                        {
                            // For an insert after the last item the clamped container is the last
                            // one, so the line moves to its bottom edge instead of its top.
                            if (base.DropInfo.InsertIndex == itemsControl.Items.Count)
                            {
                                rect.Y = rect.Y + visual.RenderSize.Height;
                            }
                            nullable = new Point?(new Point(rect.X, rect.Y));
                            nullable2 = new Point?(new Point(rect.Right, rect.Y));
                        }
                        else
                        {
                            //we need this bit if we ever actually need to do something meaningful with orientation
                            throw new NotSupportedException();
                        }
                    }
                }
                else
                {
                    // With an empty list the line sits 4 units below the top and spans the
                    // adorner's full width.
                    nullable = new Point?(new Point(0.0, LINE_HEIGHT));
                    nullable2 = new Point?(new Point(base.ActualWidth, nullable.Value.Y));
                }

                if ((nullable.HasValue && nullable2.HasValue))
                {
                    drawingContext.DrawLine(m_Pen, nullable.Value, nullable2.Value);
                    DrawRectangle(drawingContext, nullable.Value, rotation);
                    // The right cap is turned 180 degrees so it extends leftward from the end
                    // point, keeping both caps inside the line's span.
                    DrawRectangle(drawingContext, nullable2.Value, 180 + rotation);
                }
            }
        }

        /// <summary>
        /// Moves the origin to the given point, rotates about it, and fills a 4 by 8 rectangle from
        /// y -4 to y 4, so it is centred vertically on the line. Both transforms are popped
        /// afterwards so they do not carry into later drawing.
        /// </summary>
        private void DrawRectangle(DrawingContext drawingContext, Point origin, double rotation)
        {
            drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
            drawingContext.PushTransform(new RotateTransform(rotation));
            Rect rectangle = new Rect(0, -LINE_HEIGHT, END_RECT_WIDTH, END_RECT_HEIGHT);
            drawingContext.DrawRectangle(m_Pen.Brush, null, rectangle);
            drawingContext.Pop();
            drawingContext.Pop();
        }

        static ClipDragInsertAdorner()
        {
            m_Pen = new Pen(((Brush)Application.Current.FindResource("ClipDragAdornerBrush")), LINE_HEIGHT);
            // Freezing makes the shared pen immutable, which lets all instances reuse it.
            m_Pen.Freeze();
        }
    }
}
