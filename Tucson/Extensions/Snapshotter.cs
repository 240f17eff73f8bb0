using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NodaTime;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.UI.Tucson.Extensions
{
    /// <summary>
    /// Takes still images of a controller's video and labels them.
    /// </summary>
    public class Snapshotter : ISnapshotter
    {
        private readonly ITucsonController _controller;

        public Snapshotter(ITucsonController controller, string directory)
        {
            _controller = controller;
            Directory = directory;
        }

        public string Directory { get; }

        public async Task<string> TakeSnapshotAsync(CancellationToken cancellationToken)
        {
            SnapshotInfo info = await _controller.TakeStreamSnapshot(cancellationToken).ConfigureAwait(false);
            return info?.Path;
        }

        /// <summary>
        /// The image with the camera name and the local time of the frame written on its lower left corner.
        /// </summary>
        public static BitmapSource DrawOverlayOnImage(BitmapSource image, string cameraName, Instant time, Brush background)
        {
            string text = cameraName + Environment.NewLine + time.ToDateTimeUtc().ToLocalTime().ToString("G", CultureInfo.CurrentCulture);
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"),
                Math.Max(12, image.PixelHeight / 30.0), Brushes.White, 1.0);
            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawImage(image, new Rect(0, 0, image.PixelWidth, image.PixelHeight));
                var origin = new Point(8, image.PixelHeight - formatted.Height - 8);
                context.DrawRectangle(background ?? new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null,
                    new Rect(origin, new Size(formatted.Width, formatted.Height)));
                context.DrawText(formatted, origin);
            }
            var result = new RenderTargetBitmap(image.PixelWidth, image.PixelHeight, 96, 96, PixelFormats.Pbgra32);
            result.Render(visual);
            result.Freeze();
            return result;
        }
    }
}
