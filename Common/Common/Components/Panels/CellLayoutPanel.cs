using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.Panels
{
    /// <summary>
    /// Lays its children out on a grid of equal cells; each child (or its item container) says where it sits with the
    /// attached Row, Column, RowSpan and ColumnSpan properties, and the grid is as large as the children reach.
    /// </summary>
    public class CellLayoutPanel : Panel
    {
        /// <summary>
        /// Defaults are row 0, column 0, span 1. Any change re-measures the panel holding the
        /// element.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached(
            "Row", typeof(int), typeof(CellLayoutPanel), new PropertyMetadata(0, OnCellPositionChanged));

        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached(
            "Column", typeof(int), typeof(CellLayoutPanel), new PropertyMetadata(0, OnCellPositionChanged));

        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached(
            "RowSpan", typeof(int), typeof(CellLayoutPanel), new PropertyMetadata(1, OnCellPositionChanged));

        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached(
            "ColumnSpan", typeof(int), typeof(CellLayoutPanel), new PropertyMetadata(1, OnCellPositionChanged));

        /// <summary>
        /// The number of rows the children reach.
        /// </summary>
        public int Rows
        {
            get
            {
                var rows = 1;
                foreach (UIElement child in InternalChildren)
                {
                    // Spans below 1 count as 1. A child at row 2 with span 2 makes 4 rows. Rows is
                    // never below 1, so the measure and arrange divisions never divide by zero.
                    rows = Math.Max(rows, GetRow(child) + Math.Max(1, GetRowSpan(child)));
                }
                return rows;
            }
        }

        /// <summary>
        /// The number of columns the children reach.
        /// </summary>
        public int Columns
        {
            get
            {
                var columns = 1;
                foreach (UIElement child in InternalChildren)
                {
                    columns = Math.Max(columns, GetColumn(child) + Math.Max(1, GetColumnSpan(child)));
                }
                return columns;
            }
        }

        public static int GetRow(DependencyObject element) => (int)element.GetValue(RowProperty);
        public static void SetRow(DependencyObject element, int value) => element.SetValue(RowProperty, value);
        public static int GetColumn(DependencyObject element) => (int)element.GetValue(ColumnProperty);
        public static void SetColumn(DependencyObject element, int value) => element.SetValue(ColumnProperty, value);
        public static int GetRowSpan(DependencyObject element) => (int)element.GetValue(RowSpanProperty);
        public static void SetRowSpan(DependencyObject element, int value) => element.SetValue(RowSpanProperty, value);
        public static int GetColumnSpan(DependencyObject element) => (int)element.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(DependencyObject element, int value) => element.SetValue(ColumnSpanProperty, value);

        /// <summary>
        /// Called when a child's row, column or span changed, before the next layout pass.
        /// </summary>
        protected virtual void OnRowOrColumnChanged(DependencyObject container)
        {
            InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Width 900 over 3 columns gives 300 per cell. With infinite space, children are
            // measured unbounded.
            var cellWidth = double.IsInfinity(availableSize.Width) ? double.PositiveInfinity : availableSize.Width / Columns;
            var cellHeight = double.IsInfinity(availableSize.Height) ? double.PositiveInfinity : availableSize.Height / Rows;
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(cellWidth * Math.Max(1, GetColumnSpan(child)), cellHeight * Math.Max(1, GetRowSpan(child))));
            }
            // The panel takes all the finite space it is given, and 0 where the space is infinite.
            // It does not size to its children.
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // At 900x600 with 3 columns and 2 rows, a child at column 1 spanning 2 columns gets
            // Rect(300, 0, 600, 300).
            var cellWidth = finalSize.Width / Columns;
            var cellHeight = finalSize.Height / Rows;
            foreach (UIElement child in InternalChildren)
            {
                child.Arrange(new Rect(GetColumn(child) * cellWidth, GetRow(child) * cellHeight,
                    Math.Max(1, GetColumnSpan(child)) * cellWidth, Math.Max(1, GetRowSpan(child)) * cellHeight));
            }
            return finalSize;
        }

        private static void OnCellPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Direct children have this panel as logical parent. Generated item containers are
            // found through the visual tree instead. An element not yet in a panel is picked up by
            // the next measure.
            if ((d as FrameworkElement)?.Parent is CellLayoutPanel panel)
            {
                panel.OnRowOrColumnChanged(d);
            }
            else if (d is UIElement element && System.Windows.Media.VisualTreeHelper.GetParent(element) is CellLayoutPanel visualParent)
            {
                visualParent.OnRowOrColumnChanged(d);
            }
        }
    }
}
