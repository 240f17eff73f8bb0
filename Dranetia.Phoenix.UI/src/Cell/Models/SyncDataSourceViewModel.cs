/*
 * Data source view model that merges several playback sources into one timeline. A clip request
 * pushes this model's range to each source's own view model, gathers their clips, and replaces the
 * shared Clips collection on the dispatcher. Next and previous clip lookups ask the clip manager
 * about each source and pick the nearest result by start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    public class SyncDataSourceViewModel : DataSourceViewModelBase
    {
        private readonly IReadOnlyList<ICanDoPlayback> _canDoPlaybacks;

        public SyncDataSourceViewModel(
            IReadOnlyList<ICanDoPlayback> canDoPlaybacks,
            IBookmarkManager bookmarkManager,
            IClipManager clipManager,
            IDispatcher dispatcher)
            : base(bookmarkManager, clipManager, dispatcher)
        {
            _canDoPlaybacks = canDoPlaybacks;
        }


        /// <summary>
        /// Sources are awaited one after another. A source that throws is logged and left out, so
        /// the result holds clips from the sources that succeeded.
        /// </summary>
        public override async Task<IReadOnlyCollection<IClipModel>> RequestClipsAsync()
        {
            var clips = new List<IClipModel>();

            // ToList takes a snapshot of the sources before the loop starts awaiting.
            foreach (var playback in _canDoPlaybacks.ToList())
            {
                var viewModel = playback.DataSourceViewModel;
                if (viewModel == null)
                {
                    continue;
                }

                // updateClips is false so the child does not also start its own background
                // request; this method requests its clips directly below.
                viewModel.SetClipRange(ClipRange, false);

                try
                {
                    var dataSourceClips = await viewModel.RequestClipsAsync();
                    clips.AddRange(dataSourceClips);
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }

            // The returned list is built locally, so callers get it even if this dispatched update
            // to Clips has not run yet. Deferring notification raises one change for the whole
            // clear-and-refill.
            _dispatcher.Dispatch(() =>
            {
                try
                {
                    using (Clips.DeferNotification())
                    {
                        Clips.Clear();

                        clips.ForEach(clip => Clips.Add(clip));
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            });

            return clips;
        }

        /// <summary>
        /// Null or empty ids give false; otherwise the id must match, with an ordinal comparison,
        /// the SerDataSource ID of some source that has a view model.
        /// </summary>
        public override bool HasDataSourceId(string dataSourceId)
        {
            if (dataSourceId.HasValue())
            {
                return _canDoPlaybacks?.Any(d => string.Equals(d.DataSourceViewModel?.SerDataSource.ID, dataSourceId)) ?? false;
            }

            return false;
        }

        public override async Task<IClipModel> GetNextClipAsync(DateTime currentTime)
        {
            try
            {
                // Earliest-starting non-null clip across the sources that have a DataSourceViewModel.
                // Any exception returns null.
                var nextClip = (await _canDoPlaybacks.Where(ds => ds.DataSourceViewModel != null).ToList().SelectAsync(
                        async ds => await _clipManager.GetNextClipAsync(ds.DataSourceViewModel.SerDataSource, currentTime)))
                        .Where(clip => clip != null)
                        .OrderBy(clip => clip.StartTime)
                        .FirstOrDefault();
                return nextClip;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            return null;
        }

        /// <summary>
        /// Latest-starting non-null clip across the sources. Unlike GetNextClipAsync, nothing is
        /// caught here, so a failing lookup reaches the caller.
        /// </summary>
        public override async Task<IClipModel> GetPreviousClipAsync(DateTime currentTime)
        {
            var previousClip = (await _canDoPlaybacks.Where(ds => ds.DataSourceViewModel != null).ToList().SelectAsync(
                        ds => _clipManager.GetPreviousClipAsync(ds.DataSourceViewModel.SerDataSource, currentTime)))
                        .Where(clip => clip != null)
                        .OrderByDescending(clip => clip.StartTime)
                        .FirstOrDefault();
            return previousClip;
        }
    }
}
