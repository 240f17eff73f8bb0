using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.Common.Ptz
{
    /// <summary>
    /// The digital zoom of a video cell and its picture-in-picture map, which shows a snapshot of the whole frame
    /// with the zoomed part marked.
    /// </summary>
    public class ZoomMapViewModel : CommonViewModelBase, IViewPort
    {
        /// <summary>
        /// Period between snapshot timer ticks; the first tick comes at once.
        /// </summary>
        private static readonly TimeSpan SNAPSHOT_INTERVAL = TimeSpan.FromSeconds(1);

        private double _zoomLevel = 1;
        /// <summary>
        /// Starts unzoomed: the whole frame, in keeping with a zoom level of 1.
        /// </summary>
        private Rect _cropBounds = new Rect(0, 0, 1, 1);
        private bool _showPictureInPicture;
        private string _snapshotPath;
        private IDisposable _snapshotTimer;
        private Size _videoResolution = Size.Empty;

        public ISnapshotter Snapshotter { get; set; }

        public double ZoomLevel
        {
            get => _zoomLevel;
            set => Set(ref _zoomLevel, value);
        }

        public Rect CropBounds
        {
            get => _cropBounds;
            set => Set(ref _cropBounds, value);
        }

        public bool ShowPictureInPicture
        {
            get => _showPictureInPicture;
            set => Set(ref _showPictureInPicture, value);
        }

        public string SnapshotPath
        {
            get => _snapshotPath;
            private set => Set(ref _snapshotPath, value);
        }

        public void UpdateCropBounds(Point center)
        {
            // The helper hands back height before width, while Rect takes width before height.
            DigitalPtzUtils.ComputeCropBoundPoints(center, ZoomLevel, out double height, out double width, out double left, out double top);
            CropBounds = new Rect(left, top, width, height);
        }

        public void UpdateCropBounds(Rect cropBounds)
        {
            CropBounds = cropBounds;
            // A zero-width or empty crop keeps the old zoom level instead of dividing by zero.
            if (cropBounds.Width > 0)
            {
                // Only the width sets the zoom. For example, a crop 0.25 wide gives zoom 4.
                ZoomLevel = 1.0 / cropBounds.Width;
            }
        }

        public Size VideoResolution
        {
            get => _videoResolution;
            set => Set(ref _videoResolution, value);
        }

        public Task Reset()
        {
            ZoomLevel = 1;
            CropBounds = new Rect(0, 0, 1, 1);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes a new still of the video for the picture in picture at once.
        /// </summary>
        public async Task UpdateSnapshot(CancellationToken cancellationToken)
        {
            // Read once, so the snapshotter that is null-checked is the one that is used.
            ISnapshotter snapshotter = Snapshotter;
            if (snapshotter != null)
            {
                // A null result keeps the previous snapshot on show.
                SnapshotPath = await snapshotter.TakeSnapshotAsync(cancellationToken) ?? SnapshotPath;
            }
        }

        public void StartSnapShotTimer()
        {
            // Stops any running timer first, so only one timer takes snapshots at a time.
            StopSnapShotTimer();
            // Each tick starts a snapshot without waiting for the one before it to finish.
            _snapshotTimer = Observable.Timer(TimeSpan.Zero, SNAPSHOT_INTERVAL).Subscribe(async _ => await UpdateSnapshot(CancellationToken.None));
        }

        public void StopSnapShotTimer()
        {
            _snapshotTimer?.Dispose();
            _snapshotTimer = null;
        }
    }
}
