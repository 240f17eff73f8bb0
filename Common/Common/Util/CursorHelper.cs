using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Cursors made from elements, e.g. the item being dragged, and the override of the application's cursor.
    /// </summary>
    public static class CursorHelper
    {
        public static IDispatcher Dispatcher { get; set; }

        // The client's own cursor art is not at hand: the nearest standard cursors stand in.
        public static Cursor GrabberCursor => Cursors.Hand;

        public static Cursor GrabberClickCursor => Cursors.Hand;

        public static Cursor HorizontalScaleCursor => Cursors.SizeWE;

        public static Cursor VerticalScaleCursor => Cursors.SizeNS;

        public static Cursor TimelineBracketsCursor => Cursors.SizeWE;

        /// <summary>
        /// A cursor showing the element drawn on the background, with its hot spot at the point given.
        /// </summary>
        public static Cursor CreateCursor(UIElement element, int xHotSpot, int yHotSpot, bool drawBackground, Brush background)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = element.RenderSize.Width > 0 ? element.RenderSize : element.DesiredSize;
            int width = System.Math.Max(1, System.Math.Min(256, (int)size.Width));
            int height = System.Math.Max(1, System.Math.Min(256, (int)size.Height));

            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                if (drawBackground && background != null)
                {
                    context.DrawRectangle(background, null, new Rect(0, 0, width, height));
                }
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            var png = new MemoryStream();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(png);

            // A .cur file holding one PNG image.
            var cursor = new MemoryStream();
            var writer = new BinaryWriter(cursor);
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            writer.Write((byte)(width == 256 ? 0 : width));
            writer.Write((byte)(height == 256 ? 0 : height));
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)xHotSpot);
            writer.Write((short)yHotSpot);
            writer.Write((int)png.Length);
            writer.Write(22);
            writer.Write(png.ToArray());
            writer.Flush();
            cursor.Position = 0;
            return new Cursor(cursor);
        }

        /// <summary>
        /// A cursor showing the element as it is, with its hot spot at its top left corner.
        /// </summary>
        public static Cursor CreateCursor(UIElement element)
        {
            return CreateCursor(element, 0, 0);
        }

        /// <summary>
        /// A cursor showing the element as it is, with its hot spot at the point given.
        /// </summary>
        public static Cursor CreateCursor(UIElement element, int xHotSpot, int yHotSpot)
        {
            return CreateCursor(element, xHotSpot, yHotSpot, false, null);
        }

        /// <summary>
        /// A cursor showing the content drawn by the template; the hot spot is the element's centre for
        /// PlacementMode.Center, else the point given.
        /// </summary>
        public static Cursor CreateCursor(DataTemplate template, object content, System.Windows.Controls.Primitives.PlacementMode placement, Point hotSpot)
        {
            var presenter = new System.Windows.Controls.ContentPresenter { ContentTemplate = template, Content = content };
            presenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            presenter.Arrange(new Rect(presenter.DesiredSize));
            if (placement == System.Windows.Controls.Primitives.PlacementMode.Center)
            {
                hotSpot = new Point(presenter.DesiredSize.Width / 2, presenter.DesiredSize.Height / 2);
            }
            return CreateCursor(presenter, (int)hotSpot.X, (int)hotSpot.Y, false, null);
        }

        /// <summary>
        /// A cursor of the image, its hot spot at the given image pixel.
        /// </summary>
        public static Cursor CreateCursor(ImageSource image, int xHotSpot, int yHotSpot)
        {
            if (image == null)
            {
                return Cursors.Arrow;
            }

            var element = new System.Windows.Controls.Image { Source = image, Width = image.Width, Height = image.Height };
            element.Arrange(new Rect(0, 0, image.Width, image.Height));
            return CreateCursor(element, xHotSpot, yHotSpot, false, null);
        }

        /// <summary>
        /// The cursor of the application resource with the key: a cursor, or an image with its hot spot
        /// in the upper left corner. Without such a resource the cursor is hidden for the transparent
        /// cursor and the arrow otherwise.
        /// </summary>
        public static Cursor CreateCursor(string resourceKey)
        {
            object resource = Application.Current?.TryFindResource(resourceKey);
            if (resource is Cursor cursor)
            {
                return cursor;
            }

            if (resource is ImageSource image)
            {
                return CreateCursor(image, 0, 0);
            }

            return resourceKey == "TransparentCursor" ? Cursors.None : Cursors.Arrow;
        }

        public static void OverrideCursor(Cursor cursor)
        {
            if (Dispatcher != null)
            {
                Dispatcher.Dispatch(() => Mouse.OverrideCursor = cursor);
            }
            else
            {
                Mouse.OverrideCursor = cursor;
            }
        }

        /// <summary>
        /// Lets the drag show the system's own cursors again.
        /// </summary>
        public static void SetFeedbackCursor(GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = true;
        }

        public static void SetFeedbackCursor(GiveFeedbackEventArgs e, Cursor cursor)
        {
            e.UseDefaultCursors = false;
            Mouse.SetCursor(cursor);
        }
    }
}
