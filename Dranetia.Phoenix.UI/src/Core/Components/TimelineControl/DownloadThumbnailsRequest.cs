/*
 * Describes one thumbnail download over part of a clip and carries it out in chunks. The
 * constructor clamps the range to the clip and forces an offset of at least one second.
 * DownloadThumbnails caps the end at the current time, fetches each chunk of SNAPSHOTS_PER_REQUEST
 * offsets through the clip's SerClip, and stamps each image with a time and data source id. It
 * passes each non-empty chunk to the callback. Abort is checked between chunks and per image, so a
 * cancelled request stops early and drops the chunk in progress.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class DownloadThumbnailsRequest
    {
        /// <summary>
        /// Set by ClipThumbnailManager while a download may be in progress; the loops here check it
        /// to stop.
        /// </summary>
        public bool Abort { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public ClipModelBase Clip { get; set; }
        public int OffsetInSeconds { get; set; }
        /// <summary>
        /// Groups requests: ClipThumbnailManager.AddRequest drops queued requests whose token
        /// equals this one.
        /// </summary>
        public object Token { get; set; }

        /// <summary>
        /// AddRequest uses this to choose between replacing a queued request and appending after
        /// one that is already running.
        /// </summary>
        public bool DownloadStarted { get; set; }

        public DownloadThumbnailsRequest(ClipModelBase clip, DateTime startTime, DateTime endTime, int offsetInSeconds, object token = null)
        {
            if (clip == null || clip.SerClip == null) { throw new ArgumentNullException("Clip.SerClip cannot be null."); }

            Abort = false;
            Clip = clip;
            StartTime = startTime;
            EndTime = endTime;
            OffsetInSeconds = offsetInSeconds;
            Token = token;

            // An offset of 0 would make every chunk zero-length, so the chunk loop would never
            // reach its end.
            if (OffsetInSeconds <= 0) { OffsetInSeconds = 1; }

            if (StartTime < Clip.StartTime) { StartTime = Clip.StartTime; }
            if (EndTime > Clip.EndTime) { EndTime = Clip.EndTime; }
        }

        public async Task DownloadThumbnails(Action<DownloadThumbnailsRequest, List<SnapshotModel>, string> callback)
        {
            DownloadStarted = true;

            var downloadEndTime = EndTime;
            var now = DateTime.UtcNow.AddMinutes(ClipThumbnailManager.CLIP_LIVE_BUFFER_MINUTES);
            if (downloadEndTime > now)
            {
                downloadEndTime = now;
            }
            // If the whole range lies after the current time, the capped end falls before the
            // start, so one second past the start is used and one short chunk is still requested.
            if (downloadEndTime < StartTime)
            {
                downloadEndTime = StartTime.AddSeconds(1);
            }

            DateTime requestStartTime = StartTime;
            // Each chunk spans offset × 25 seconds. With offset 4 over a 250-second range, the
            // chunks are 0–100, 100–200 and 200–250, and the loop then stops.
            DateTime requestEndTime = requestStartTime.AddSeconds(OffsetInSeconds * ClipThumbnailManager.SNAPSHOTS_PER_REQUEST);
            if (requestEndTime > downloadEndTime)
            {
                requestEndTime = downloadEndTime;
            }

            while (requestEndTime <= downloadEndTime && !Abort)
            {
                await DownloadThumbnails(requestStartTime, requestEndTime, OffsetInSeconds, ClipThumbnailManager.THUMBNAIL_WIDTH, callback);

                // The last chunk's end is clamped to downloadEndTime, so without this break the
                // loop condition would stay true and repeat it forever.
                if (requestEndTime >= downloadEndTime) { break; }

                requestStartTime = requestEndTime;
                requestEndTime = requestStartTime.AddSeconds(OffsetInSeconds * ClipThumbnailManager.SNAPSHOTS_PER_REQUEST);
                if (requestEndTime > downloadEndTime)
                {
                    requestEndTime = downloadEndTime;
                }
            }

            return;
        }

        /// <summary>
        /// Fetches one chunk, builds a SnapshotModel for each returned image, and hands the chunk
        /// to the callback unless the request was aborted meanwhile.
        /// </summary>
        private async Task DownloadThumbnails(DateTime requestStartTime, DateTime requestEndTime, int offset, int thumbnailWidth,
            Action<DownloadThumbnailsRequest, List<SnapshotModel>, string> callback)
        {
            var bitmapSources = await Clip.SerClip.GetSnapShotsAsync(requestStartTime, requestEndTime, offset, thumbnailWidth);

            if (bitmapSources != null)
            {
                var snapshots = new List<SnapshotModel>();
                DateTime? previousSoanshotTime = null;
                foreach (var bmpSource in bitmapSources)
                {
                    DateTime? snapshotTime = null;
                    var snapshot = new SnapshotModel(bmpSource);
                    if (bmpSource.Metadata is BitmapMetadata bitmapMetadata &&
                        bitmapMetadata.DateTaken.HasValue())
                    {
                        // The metadata date is taken as UTC so it can be compared with the UTC
                        // ranges used by the cache.
                        snapshotTime = DateTime.SpecifyKind(Convert.ToDateTime(bitmapMetadata.DateTaken), DateTimeKind.Utc);
                    }

                    // Without a timestamp, an image is placed one offset after the previous one,
                    // or at the chunk's start time if it is the first of a chunk.
                    if (snapshotTime == null)
                    {
                        if (previousSoanshotTime != null)
                        {
                            snapshotTime = previousSoanshotTime.Value.AddSeconds(offset);
                        }
                        else
                        {
                            snapshotTime = requestStartTime;
                        }
                    }

                    snapshot.DateTimeOriginal = snapshotTime.Value;
                    snapshot.DataSourceId = Clip.SerClip.DataSourceID;

                    previousSoanshotTime = snapshotTime;

                    // On abort the images built so far are discarded and no callback is made for
                    // this chunk.
                    if (Abort) { return; }

                    snapshots.Add(snapshot);
                }

                if (snapshots.Count > 0 && !Abort)
                {
                    callback(this, snapshots, Clip.SerClip.DataSourceID);
                }
            }
        }

        /// <summary>
        /// Compares range, offset and data source id only. Token, Abort and the clip instance are
        /// ignored, and either argument being null gives false.
        /// </summary>
        public static bool IsEqual(DownloadThumbnailsRequest request1, DownloadThumbnailsRequest request2)
        {
            return request1 != null && request2 != null &&
                   Equals(request1.StartTime, request2.StartTime) &&
                   Equals(request1.EndTime, request2.EndTime) &&
                   Equals(request1.OffsetInSeconds, request2.OffsetInSeconds) &&
                   Equals(request1.Clip.SerClip.DataSourceID, request2.Clip.SerClip.DataSourceID);
        }

        public override string ToString()
        {
            return $"DataSourceID={Clip.SerClip.DataSourceID}; StartTime={StartTime.ToLocalTime()}; EndTime={EndTime.ToLocalTime()}; " +
                   $"OffsetInSeconds={OffsetInSeconds}; Abort={Abort}; Token={Token}";
        }
    }
}
