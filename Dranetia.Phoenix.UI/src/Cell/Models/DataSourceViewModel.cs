using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

// ReSharper disable once CheckNamespace
namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Holds one camera's clip list and filters it by edge storage and by downloaded origin.
    /// </summary>
    public class DataSourceViewModel : DataSourceViewModelBase, IDataSourceViewModel
    {

        // Backing fields are not public and are accessed solely through
        // INotifyPropertyChanged interface so that the changes are
        // automatically notified and synchronized in proper threads (i.e., UI thread)

        private ISerDataSource _serDataSource;
        private ISerDataStorage _serDataStorage;
        private bool _useEdgeDataStorage;
        private bool _downloadedClipsOnly;
        private bool _noDownloadedClips;
        private string _dataEncodingID;

        public DataSourceViewModel(ISerDataSource serDataSource,
            IBookmarkManager bookmarkManager,
            IClipManager clipManager,
            IDispatcher dispatcher) : base(bookmarkManager, clipManager, dispatcher)
        {
            _serDataSource = serDataSource;

            // Both filters start off, so every clip shows until one of them is set.
            _downloadedClipsOnly = false;
            _noDownloadedClips = false;
        }

        /// <summary>
        /// Gets the serenity data source
        /// </summary>
        public ISerDataSource SerDataSource
        {
            get => _serDataSource;
            private set => Set(ref _serDataSource, value);
        }

        public ISerDataStorage SerDataStorage
        {
            get => _serDataStorage;
            set => Set(ref _serDataStorage, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether edge recording should be included
        /// </summary>
        public bool UseEdgeDataStorage
        {
            get => _useEdgeDataStorage;
            set => Set(ref _useEdgeDataStorage, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show only downloaded clips
        /// </summary>
        public bool DownloadedClipsOnly
        {
            get => _downloadedClipsOnly;
            set => Set(ref _downloadedClipsOnly, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show no downloaded clips
        /// </summary>
        public bool NoDownloadedClips
        {
            get => _noDownloadedClips;
            set => Set(ref _noDownloadedClips, value);
        }

        /// <summary>
        /// Gets or sets the chosen data encoding ID
        /// </summary>
        public string DataEncodingID
        {
            get => _dataEncodingID;
            set => Set(ref _dataEncodingID, value);
        }

        public override async Task<IReadOnlyCollection<IClipModel>> RequestClipsAsync()
        {
            // Range and edge flag are captured before the await so a result arriving after either
            // has changed can be dropped instead of shown.
            var originalRange = ClipRange;
            var originalUseEdgeDataStorage = UseEdgeDataStorage;

            // The request always uses the full range and edge flag; the downloaded filters are
            // applied only after the results come back.
            var clips = await _clipManager.GetClipsAsync(SerDataSource, ClipRange.Start, ClipRange.End, null, UseEdgeDataStorage, false);

            // The list is updated on the dispatcher, and the checks inside run there too, so they
            // see the latest values.
            _dispatcher.Dispatch(() =>
            {
                if (!originalRange.Equals(ClipRange))
                {
                    Log.Debug($"Cancelling clips update as range has changed from original request {originalRange} -> {ClipRange}");
                    return;
                }

                if (UseEdgeDataStorage != originalUseEdgeDataStorage)
                {
                    Log.Debug(
                        $"Cancelling clips update as edge changed from {originalUseEdgeDataStorage}->{UseEdgeDataStorage}, {clips.Count} clips");
                    return;
                }

                // Deferring notification lets the clear and every add reach observers as one
                // update.
                using (Clips.DeferNotification())
                {
                    Clips.Clear();
                    // DownloadedClipsOnly wins when both flags are set.
                    if (DownloadedClipsOnly)
                    {
                        // A downloaded clip has a source storage ID that is set and differs from
                        // its current storage ID.
                        clips
                            .Where(
                                clip => !string.IsNullOrEmpty(clip.SerClip.SourceDataStorageID) &&
                                        !string.Equals(clip.SerClip.SourceDataStorageID,
                                            clip.SerClip.DataStorageID))
                            .ForEach(clip => Clips.Add(clip));
                        // The encoding comes from the first kept clip, or null when none were
                        // kept.
                        DataEncodingID = Clips.FirstOrDefault()?.DataEncodingID;
                    }
                    else if (NoDownloadedClips)
                    {
                        // The exact complement of the downloaded test, so every clip falls on one
                        // side or the other.
                        clips
                            .Where(
                                clip => string.IsNullOrEmpty(clip.SerClip.SourceDataStorageID) ||
                                        string.Equals(clip.SerClip.DataStorageID, clip.SerClip.SourceDataStorageID))
                            .ForEach(clip => Clips.Add(clip));
                        DataEncodingID = Clips.FirstOrDefault()?.DataEncodingID;
                    }
                    else
                    {
                        clips.ForEach(clip => Clips.Add(clip));
                        DataEncodingID = null;
                    }

                    Log.Debug($"\"{SerDataSource.Name}\" displaying {Clips.Count} (of {clips.Count}) (edge={UseEdgeDataStorage}, downloaded={DownloadedClipsOnly}, noDownloaded={NoDownloadedClips}");
                }
            });

            // The caller gets every fetched clip, unfiltered, even when the displayed list was
            // left unchanged.
            return clips.ToList();
        }

        /// <summary>
        /// Checks if a clip exists at the given time
        /// </summary>
        public bool ClipExistsAtTime(DateTime testTime)
        {
            // Clip times are stored in UTC, so the test time is converted first; a time with
            // Unspecified kind is treated as local.
            var testTimeUtc = testTime.ToUniversalTime();
            // Both ends are inclusive, so a time exactly at a clip's end still counts.
            return Clips.Any(clip => testTimeUtc >= clip.StartTime && testTimeUtc <= clip.EndTime);
        }

        /// <inheritdoc />
        public override bool HasDataSourceId(string dataSourceId) => dataSourceId.HasValue() && SerDataSource != null &&
                                                                     string.Equals(SerDataSource.ID, dataSourceId);

        public override Task<IClipModel> GetNextClipAsync(DateTime currentTime)
        {
            // Maps the two flags to a storage filter with the same precedence as the clip list,
            // downloaded first.
            var storage = DownloadedClipsOnly ? StorageSource.Downloaded :
                          NoDownloadedClips ? StorageSource.NotDownloaded :
                          StorageSource.All;

            return _clipManager.GetNextClipAsync(SerDataSource, currentTime, ClipType.All, UseEdgeDataStorage, storage);
        }

        public override Task<IClipModel> GetPreviousClipAsync(DateTime currentTime)
        {
            var storage = DownloadedClipsOnly ? StorageSource.Downloaded :
                          NoDownloadedClips ? StorageSource.NotDownloaded :
                          StorageSource.All;

            return _clipManager.GetPreviousClipAsync(SerDataSource, currentTime, ClipType.All, UseEdgeDataStorage, storage);
        }

        protected override bool OnFilterBookmark(object item)
        {
            if (!base.OnFilterBookmark(item))
            {
                return false;
            }

            // Clips and bookmark clips are mutually exclusive.
            // In edge gateway mode, there are no video playback service clips, but there are bookmark clips
            // In Center mode there can be clips, however if this player is in edge mode then exclude the clips
            if (UseEdgeDataStorage)
            {
                // In edge mode every bookmark is filtered out after the base check.
                return false;
            }

            return true;
        }
    }
}
