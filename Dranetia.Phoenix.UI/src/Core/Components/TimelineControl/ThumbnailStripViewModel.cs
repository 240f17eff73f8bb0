/*
 * Shows a strip of thumbnail images for one clip on the timeline. PopulateThumbnails stores the
 * image placements and fills them from thumbnails the ClipThumbnailManager already holds. It then
 * schedules PopulateMissingThumbnails, which asks the manager for one download covering the
 * placements that are still empty. Downloaded snapshots come back through the MvvmLight messenger,
 * keyed by the clip's data source ID, and are fitted into the matching placements. The placements,
 * their overall time bounds and the last request are shared state across these steps. Cleanup
 * stops the delayer, unregisters from the messenger and withdraws the outstanding request.
 */
using System; // Needed for NET framework Exceptions
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.ViewModel;
using ClipModelBase = Dranetia.Phoenix.UI.Cell.Models.ClipModelBase;
using System.Globalization;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Cell;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class ThumbnailStripViewModel : SeViewModelBase
    {
        /// <summary>
        /// A new request's start or end must move at least this many seconds from the previous
        /// request before NewRequestNeeded accepts it; smaller shifts keep the previous request.
        /// </summary>
        private const int NEW_REQUEST_BUFFER_IN_SECONDS = 10;

        private readonly ClipModelBase _clip;
        private readonly ClipThumbnailManager _clipThumbnailManager;
        /// <summary>
        /// Runs the missing-thumbnail request 500 ms after PopulateThumbnails schedules it. Cleanup
        /// stops it, and PopulateMissingThumbnails also returns early once the view model is
        /// cleaned up.
        /// </summary>
        private readonly ActionDelayer _requestThumbnailsDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(500), runImmediately: false, keepInvoking: true);

        private ReadOnlyCollection<ImagePlacementModel> _imagePlacements;
        /// <summary>
        /// Earliest buffered start and latest buffered end over all placements. PlaceSnapshot uses
        /// them to discard downloaded snapshots outside the strip before it scans each placement.
        /// </summary>
        private DateTime _minStart;
        private DateTime _maxEnd;
        /// <summary>
        /// The request most recently handed to the manager. It is compared in NewRequestNeeded,
        /// passed along with the next request, and removed in Cleanup.
        /// </summary>
        private DownloadThumbnailsRequest _lastRequest;

        public ThumbnailStripViewModel(ClipModelBase clip, ClipThumbnailManager clipThumbnailManager)
        {
            if (clip == null)
            {
                throw new ArgumentNullException("clip cannot be null.");
            }
            _clipThumbnailManager = clipThumbnailManager;

            _clip = clip;

            // The data source ID is used as the message token, so only downloads for this clip's
            // data source reach the handler.
            Messenger.Default.Register<ThumbnailDownloadedMessage>(this, _clip.SerClip.DataSourceID, ThumbnailDownloadedMessageReceived);
        }

        public override void Cleanup()
        {
            // The pending delayed request is stopped first. Unregistering then ends snapshot
            // placement, and the outstanding request is withdrawn last.
            _requestThumbnailsDelayer.Stop();
            base.Cleanup();
            Messenger.Default.Unregister(this);
            if (_lastRequest != null)
            {
                _clipThumbnailManager.RemoveRequest(_lastRequest);
                _lastRequest = null;
            }
        }

        public ClipModelBase Clip
        {
            get { return _clip; }
        }

        internal void PopulateThumbnails(ReadOnlyCollection<ImagePlacementModel> imagePlacements)
        {
            _imagePlacements = imagePlacements;

            // The collection must not be empty, because Min and Max over an empty DateTime
            // sequence throw InvalidOperationException.
            _minStart = _imagePlacements.Select(ip => ip.StartTimeWithBuffer).Min();
            _maxEnd = _imagePlacements.Select(ip => ip.EndTimeWithBuffer).Max();

            // Cached thumbnails are placed synchronously first. PopulateMissingThumbnails reads
            // HasThumbnail when it runs, so its request covers only placements still left empty.
            PlaceAllSnapshots();

            // This call's collection is captured in a local, so the delayed action works on it
            // instead of reading the field when it runs.
            var delayerImagePlacements = _imagePlacements;
            _requestThumbnailsDelayer.Execute(() => PopulateMissingThumbnails(delayerImagePlacements));

            var count = _imagePlacements.Count(ipm => ipm.HasThumbnail);
            Log.Debug($"{_clip.SerDataSource.Name}: {count}/{imagePlacements.Count} thumbnails loaded, minStart={_minStart}, maxEnd={_maxEnd}");
        }

        /// <summary>
        /// Builds one request spanning every placement without a thumbnail, from the earliest start
        /// to the latest end that is not after the current UTC time, clamped to the clip's bounds.
        /// Example: empty placements 10:00–10:01 and 10:01–10:02, with a clip running
        /// 10:00:30–11:00, give a request from 10:00:30 to 10:02, provided 10:02 has already
        /// passed.
        /// </summary>
        internal void PopulateMissingThumbnails(ReadOnlyCollection<ImagePlacementModel> imagePlacements)
        {
            if (imagePlacements == null || this.IsCleanedUp)
            {
                return;
            }

            var minTime = DateTime.MaxValue;
            var maxTime = DateTime.MinValue;
            int thumbnailFrequencyInSeconds = 0;
            foreach (ImagePlacementModel imagePlacementModel in imagePlacements)
            {
                if (!imagePlacementModel.HasThumbnail)
                {
                    if (imagePlacementModel.StartTime < minTime)
                    {
                        minTime = imagePlacementModel.StartTime;    // Earliest clip time
                    }
                    if (imagePlacementModel.EndTime > maxTime)
                    {
                        // Changes made to avoid triggering thumbnail requests way into the future which causes 
                        // the downloading of thumbnails unnecessary previosuly caused Memory utilization to abnormally 
                        // increase.(Defect: 1443393|TasksID:1445159)
                        if (imagePlacementModel.EndTime <= DateTime.UtcNow.AddMinutes(0))
                        {
                            maxTime = imagePlacementModel.EndTime;  // Latest clip time
                        }
                    }

                    // Getting the value of sampling from the first available image placement. We need this
                    // later to specify the thumbnail frequency in the query
                    if (0 == thumbnailFrequencyInSeconds)
                    {
                        // The span of the first placement without a thumbnail sets the frequency.
                        // A span under one second truncates to 0, and later placements are tried
                        // again only while the frequency stays 0.
                        thumbnailFrequencyInSeconds = (int)imagePlacementModel.Span.TotalSeconds;
                        if (thumbnailFrequencyInSeconds <= 0)
                        {
                            thumbnailFrequencyInSeconds = 0; // Default value
                        }
                    }
                }
            }

            // If no placement lacks a thumbnail, or every missing one ends after the current time,
            // maxTime stays DateTime.MinValue and no request is made.
            if (minTime < maxTime)
            {
                // Check to avoid querying thumbnails beyond clip start or end.
                if (minTime < _clip.StartTime)
                {
                    minTime = _clip.StartTime;
                }
                if (maxTime > _clip.EndTime)
                {
                    maxTime = _clip.EndTime;
                }

                var request = new DownloadThumbnailsRequest(_clip, minTime, maxTime, thumbnailFrequencyInSeconds);

                // A request that differs from the previous one only by a few seconds at either
                // edge is dropped, so small shifts of the visible range do not query again.
                if (NewRequestNeeded(request))
                {
                    _clipThumbnailManager.AddRequest(request, _lastRequest);
                    _lastRequest = request;
                }
            }
        }

        /// <summary>
        /// Accepts a request when there is no previous request, when clip, offset or token differ,
        /// or when either edge moved by 10 seconds or more. Example: previous 10:00:00–10:05:00 and
        /// new 10:00:07–10:05:09 is rejected, while a new end of 10:05:10 is accepted.
        /// </summary>
        private bool NewRequestNeeded(DownloadThumbnailsRequest request)
        {
            return (_lastRequest == null ||
                    request.Clip != _lastRequest.Clip ||
                    request.OffsetInSeconds != _lastRequest.OffsetInSeconds ||
                    request.Token != _lastRequest.Token ||
                    Math.Abs((request.StartTime - _lastRequest.StartTime).TotalSeconds) >= NEW_REQUEST_BUFFER_IN_SECONDS ||
                    Math.Abs((request.EndTime - _lastRequest.EndTime).TotalSeconds) >= NEW_REQUEST_BUFFER_IN_SECONDS);
        }

        /// <summary>
        /// For each placement, the manager is asked for cached thumbnails in the buffered window.
        /// With a single match it is used; with several, the one whose time is closest in ticks to
        /// the placement's start wins.
        /// </summary>
        private void PlaceAllSnapshots()
        {
            if (_imagePlacements == null)
            {
                return;
            }

            foreach (var ipm in _imagePlacements)
            {
                SnapshotModel snapshot = null;
                var thumbnails = _clipThumbnailManager.GetThumbnails(_clip.SerClip.DataSourceID, ipm.StartTimeWithBuffer, ipm.EndTimeWithBuffer);
                // When no cached thumbnail falls in the window, the placement is left unchanged;
                // HasThumbnail is never reset here.
                if (thumbnails.Count == 1)
                {
                    snapshot = thumbnails[0];
                }
                else if (thumbnails.Count > 1)
                {
                    // choose the closest one to the clip start time
                    snapshot = thumbnails.OrderBy(s => Math.Abs(s.DateTimeOriginal.Ticks - ipm.StartTime.Ticks)).FirstOrDefault();
                }

                if (snapshot != null)
                {
                    if (!ReferenceEquals(ipm.Image.Source, snapshot.Image))
                    {
                        ipm.Image.Source = snapshot.Image;
                    }
                    ipm.HasThumbnail = true;
                }
            }
        }

        /// <summary>
        /// A snapshot fills every placement whose exact window contains its time, replacing an
        /// existing image. It also fills empty placements whose buffered window contains it.
        /// Example: a snapshot at 10:00:30 goes into a slot covering 10:00–10:01, and into a
        /// neighbouring empty slot only if that slot's buffer reaches 10:00:30.
        /// </summary>
        private void PlaceSnapshot(SnapshotModel snapshot)
        {
            if (_imagePlacements != null && snapshot.DateTimeOriginal >= _minStart && snapshot.DateTimeOriginal <= _maxEnd)
            {
                foreach (var p in _imagePlacements.Where(p =>
                    (snapshot.DateTimeOriginal >= p.StartTime && snapshot.DateTimeOriginal <= p.EndTime) ||
                    (!p.HasThumbnail && snapshot.DateTimeOriginal >= p.StartTimeWithBuffer && snapshot.DateTimeOriginal <= p.EndTimeWithBuffer)))
                {
                    if (!ReferenceEquals(p.Image.Source, snapshot.Image))
                    {
                        p.Image.Source = snapshot.Image;
                    }
                    p.HasThumbnail = true;
                }
            }
        }

        private void ThumbnailDownloadedMessageReceived(ThumbnailDownloadedMessage msg)
        {
            // Each snapshot is matched on its own, so one message can fill several placements.
            foreach (var snapshot in msg.Snapshots)
            {
                PlaceSnapshot(snapshot);
            }
        }
    }
    /// <summary>
    /// Creates a new view model for each clip value it converts, resolving ClipThumbnailManager
    /// from the view model locator. Any other value, including null, yields null.
    /// </summary>
    public class VideoClipToThumbnailStripViewModelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var clip = value as ClipModelBase;

            if (clip != null)
            {
                var clipThumbnailManager = CommonViewModelLocator.Resolve<ClipThumbnailManager>();
                return new ThumbnailStripViewModel(clip, clipThumbnailManager);
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported; converting back always throws.
            throw new NotImplementedException();
        }
    }
}
