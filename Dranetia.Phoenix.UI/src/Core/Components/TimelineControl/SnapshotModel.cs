/*
 * Holds one thumbnail image with its timestamp and data source. Each read of Image refreshes
 * LastAccessTime, which ClipThumbnailManager's cleanup uses to expire snapshots that are no longer
 * shown.
 */
using System;
using System.Windows.Media.Imaging;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class SnapshotModel
    {
        private BitmapSource _image;

        public SnapshotModel(BitmapSource image)
        {
            Image = image;
            // A frozen bitmap is read-only and can be used from threads other than the one that
            // created it.
            if (Image != null && Image.CanFreeze)
            {
                Image.Freeze();
            }

            LastAccessTime = DateTime.UtcNow;
        }

        public BitmapSource Image
        {
            get
            {
                LastAccessTime = DateTime.UtcNow;
                return _image;
            }
            set { _image = value; }
        }
        public DateTime DateTimeOriginal { get; set; }
        public string DataSourceId { get; set; }

        public DateTime LastAccessTime { get; set; }

        public override string ToString()
        {
            return $"DateTimeOriginal={DateTimeOriginal.ToLocalTime()}; DataSourceId={DataSourceId}; LastAccessTime={LastAccessTime.ToLocalTime()}";
        }
    }
}
