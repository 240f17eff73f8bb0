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
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tucson.Extensions
{
    /// <summary>
    /// Takes still images of a controller's video and labels them.
    /// </summary>
    public class Snapshotter : ISnapshotter
    {
        private readonly ITucsonController _controller;

        /// <summary>
        /// Snapshots go to the folder the user chose in the preferences (none without preferences).
        /// </summary>
        public Snapshotter(ITucsonController controller, ISerPhxUserPreferences userPreferences)
        {
            _controller = controller;
            Directory = userPreferences?.SnapshotFolderPath;
        }


        public string Directory { get; }

        public async Task<string> TakeSnapshotAsync(CancellationToken cancellationToken)
        {
            SnapshotInfo info = await _controller.TakeStreamSnapshot(cancellationToken).ConfigureAwait(false);
            return info?.Path;
        }

        /// <summary>
        /// A still of the video with the caption (and the frame's time) written on it; null when there
        /// is no frame to take.
        /// </summary>
        public async Task<BitmapSource> TakeSnapshotAsync(CancellationToken cancellationToken, string caption)
        {
            SnapshotInfo info = await _controller.TakeStreamSnapshot(cancellationToken);
            if (info?.Path == null || !File.Exists(info.Path))
            {
                return null;
            }

            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(info.Path);
            image.EndInit();
            image.Freeze();
            return DrawOverlayOnImage(image, caption, info.Time, Brushes.Black);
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
