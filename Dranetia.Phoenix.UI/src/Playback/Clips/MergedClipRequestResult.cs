using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    /// <summary>
    /// Represents the aggregation of two adjacent ClipRequest results.
    /// In the simplest case where two sets of clips overlap, that just
    /// means the set of clips for any given time in that overlap becomes
    /// the union of whichever of the two requests Had results at that
    /// time. Any other edge cases are ignored.
    /// </summary>
    internal class MergedClipRequestResult : ClipRequestResult
    {
        /// <summary>
        /// Constructor. The user must confirm by checking <see cref="CanMerge"/>
        /// that two results can be merged. Ignores Clips property of result2.
        /// If result2 has a more recent ResultTime, that will be used for the
        /// ResultTime and Clips properties of this, otherwise result1's ResultTime
        /// will be used and result2's Clips will be stacked behind result1's.
        /// </summary>
        public MergedClipRequestResult(ClipRequestResult result1, ClipRequestResult result2)
            : base(result1.Request, result1.ResultTime, result1.Clips)
        {
            // The list starts with result1 alone; Merge() appends result2 only when the two can be
            // combined.
            Results = new List<ClipRequestResult>(2) { result1 };

            // Merge() will determine the actual ResultTime and Clips.
            Request = result1.Request;
            ResultTime = result1.ResultTime;
            // Copied so that merging never mutates result1's own clip list.
            Clips = new List<IClipModel>(result1.Clips);

            // A failed or throwing merge leaves this holding only result1's range, time and clips.
            try
            {
                if (!Merge(result2))
                {
                    Log.Warn($"\"{Request.DataSource.Name}\": Failed to aggregate {result1} and {result2}");
                }
            }
            catch (Exception exc)
            {
                Log.DebugException(exc);
            }
        }

        /// <summary>
        /// Gets the ClipRequestResults that went into this
        /// </summary>
        public IList<ClipRequestResult> Results { get; private set; }


        /// <summary>
        /// Determines whether the two specified ClipRequestResults can be merged, where merge is defined as
        /// combining two requests that are for the same data source and their time ranges overlap.    
        /// </summary>
        public static bool CanMerge(ClipRequestResult result1, ClipRequestResult result2)
        {
            if (result1 == null || result2 == null) { return false; }

            // Identical ranges are refused, so merging a result with an equal-range one always
            // returns false.
            if (result1.Request.Range.Equals(result2.Request.Range)) { return false; }

            // Ensure that one request contains some part of the other's time range in some way.
            if (!result1.Request.Range.Contains(result2.Request.Range.Start)
                    && !result1.Request.Range.Contains(result2.Request.Range.End))
            {
                // Only the other range's endpoints are tested, so a range that fully encloses
                // result1's with neither endpoint inside it is not merged.
                return false;
            }

            if (!new DataSourceIDComparer().Equals(result1.Request.DataSource, result2.Request.DataSource)) { return false; }

            return true;
        }

        /// <summary>
        /// Tries to extend the existing request range to include the new result in either direction.
        /// Returns false if it fails to merge the two.
        /// </summary>
        public bool Merge(ClipRequestResult result)
        {
            if (!CanMerge(this, result)) { return false; }

            // The new range spans both, e.g. 10:00-10:05 merged with 10:03-10:08 gives
            // 10:00-10:08.
            DateTimeRange requestRange = new DateTimeRange(
                DateTimeExtensions.Min(Request.Range.Start, result.Request.Range.Start),
                DateTimeExtensions.Max(Request.Range.End, result.Request.Range.End)
            );

            Request = new ClipRequest(Request.DataSource, requestRange);
            Results.Add(result);

            // Merge the clips from new and older requests.
            if (ResultTime < result.ResultTime)
            {
                ResultTime = result.ResultTime;
                Clips = MergeClips(Clips, result.Clips);
            }
            else // new request result is older than what we've got
            {
                Clips = MergeClips(result.Clips, Clips);
            }

            return true;
        }


        public override string ToString()
        {
            return string.Format("[{0} results -> {1} clips @ {2}", Results.Count, Clips.Count, ResultTime);
        }

        private List<IClipModel> MergeClips(List<IClipModel> oldClips, List<IClipModel> newClips)
        {
            int newLength = newClips.Count;

            // Drops clips already present in oldClips by the list's equality, so exact repeats are
            // not added twice.
            newClips = newClips.Except(oldClips).ToList();

            if (newClips.Count != newLength)
            {
                // Count is taken after Except, so this reports the remaining new clips, not the
                // original total.
                Log.Debug($"skipping {newLength - newClips.Count} duplicates out of {newClips.Count} newClips");
            }

            var resultClips = new List<IClipModel>();
            var tailClips = oldClips.ToList();
            int mergeCount = 0; // for debug.
            foreach (var newClip in newClips)
            {
                var mergedNewClip = newClip;
                // Each new clip absorbs every remaining clip it can merge with; the rest are
                // carried forward unchanged.
                foreach (var oldClip in tailClips)
                {
                    if (MergedVideoClipModel.CanMerge(mergedNewClip, oldClip))
                    {
                        mergedNewClip = new MergedVideoClipModel(mergedNewClip, oldClip);
                        mergeCount++;
                    }
                    else
                    {
                        // Add old clip to end of results - turns out some of them can be in more
                        // than one set, and we only need a single copy of it in the end result.
                        resultClips.Add(oldClip);
                    }
                }
                resultClips.Add(mergedNewClip);

                // can't do anything about multiple imperfect overlaps between
                // oldClips and newClips - those turn into spurious dups in the
                // result list. (shouldn't be any, post-'Except')
                tailClips = resultClips.ToList();
                resultClips.Clear();
            }

            // With no new clips the old clips are returned as a copy.
            return tailClips;
        }
    }
}
