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

        public static void SetFeedbackCursor(GiveFeedbackEventArgs e, Cursor cursor)
        {
            e.UseDefaultCursors = false;
            Mouse.SetCursor(cursor);
        }
    }
}
