/*
 * Positions a WPF overlay on a canvas over an export clip's time range and highlights which edge
 * is being edited. DrawAdorner sets its left edge and width, dims or brightens the left and right
 * handles, shows it, and sizes the top and bottom parts to cover the canvas above and below the
 * clip control. AdornerColor and TopBottomOpacity are dependency properties, so they can be bound
 * from XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    /// <summary>
    /// Interaction logic for ExportClipEditAdornerControl.xaml
    /// </summary>
    public partial class ExportClipEditAdornerControl : UserControl
    {
        public static readonly DependencyProperty AdornerColorProperty =
            DependencyProperty.Register("AdornerColor", typeof(Brush), typeof(ExportClipEditAdornerControl),
                new FrameworkPropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty TopBottomOpacityProperty =
            DependencyProperty.Register("TopBottomOpacity", typeof(double), typeof(ExportClipEditAdornerControl),
                new FrameworkPropertyMetadata(0d));

        public ExportClipEditAdornerControl()
        {
            InitializeComponent();
        }

        public void DrawAdorner(FrameworkElement exportClipControl, Canvas canvas, double left, double right, ExportClipEditType? editType)
        {
            Canvas.SetLeft(this, left);
            // Keeps a collapsed or reversed range at least one pixel wide instead of a zero or
            // negative width.
            Width = Math.Max(right - left, 1);

            if (editType != null)
            {
                // END brightens the right handle and dims the left one. Any other edit type does
                // the reverse, and no edit type dims both.
                exportClipEditAdornerLeft.Opacity = editType.Value != ExportClipEditType.END ? 1 : 0.5;
                exportClipEditAdornerRight.Opacity = editType.Value == ExportClipEditType.END ? 1 : 0.5;
            }
            else
            {
                exportClipEditAdornerLeft.Opacity = 0.5;
                exportClipEditAdornerRight.Opacity = 0.5;
            }

            Visibility = Visibility.Visible;

            // The clip control's top-left corner in canvas coordinates. It is clamped to 0 so the
            // top part never gets a negative height when the control is scrolled above the canvas.
            var clipControlPos = exportClipControl.TranslatePoint(new Point(0, 0), canvas);
            if (clipControlPos.Y < 0)
            {
                clipControlPos.Y = 0;
            }
            var clipControlRect = new Rect(clipControlPos, new Size(exportClipControl.ActualWidth, exportClipControl.ActualHeight));

            exportClipEditAdornerTop.Height = clipControlRect.Top;

            // When the clip reaches the canvas bottom, the bottom part keeps whatever height it
            // had before.
            if (canvas.ActualHeight > clipControlRect.Bottom)
            {
                exportClipEditAdornerBottom.Height = canvas.ActualHeight - clipControlRect.Bottom;
            }
        }

        public Brush AdornerColor
        {
            get { return (Brush)GetValue(AdornerColorProperty); }
            set { SetValue(AdornerColorProperty, value); }
        }
        public double TopBottomOpacity
        {
            get { return (double)GetValue(TopBottomOpacityProperty); }
            set { SetValue(TopBottomOpacityProperty, value); }
        }
    }
}
