/*
 * Builds one video clip spanning two overlapping clips, and decides whether two clips may be
 * combined. CanMerge is meant to be checked first, because the constructor takes the clip record,
 * data source, type, framerate and encoding from the first clip only and merely widens the time
 * span and joins thumbnails.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// A composite video clip which spans two overlapping clips.
    /// </summary>
    public class MergedVideoClipModel : VideoClipModel
    {
        public MergedVideoClipModel(IClipModel clip1, IClipModel clip2)
            : base(clip1.SerClip, clip1.SerDataSource)
        {
            // The base constructor first sets times from clip1's record; these lines replace them
            // with the union, e.g. 10:00–10:05 and 10:03–10:08 give 10:00–10:08.
            StartTime = clip1.StartTime.Min(clip2.StartTime);
            EndTime = clip1.EndTime.Max(clip2.EndTime);

            // combine thumbnails too
            if (clip1 is VideoClipModel v1)
            {
                // Thumbnails are appended clip1's then clip2's, with no sorting or removal of
                // duplicates.
                Thumbnails.AddRange(v1.Thumbnails);
            }

            if (clip2 is VideoClipModel v2)
            {
                Thumbnails.AddRange(v2.Thumbnails);
            }
        }

        public static bool CanMerge(IClipModel clip1, IClipModel clip2)
        {
            if (clip1 is null || clip2 is null)
            {
                return false;
            }

            // can't combine clips of different types, framerates, or profiles
            if (clip1.ClipType != clip2.ClipType
                || clip1.Framerate != clip2.Framerate
                || clip1 is AudioClipModel || clip2 is AudioClipModel
                || !string.Equals(clip1.SerClip?.MediaType, clip2.SerClip?.MediaType)
                || !string.Equals(clip1.SerClip?.DataStorageID, clip2.SerClip?.DataStorageID)
                || !string.Equals(clip1.SerClip?.SourceDataStorageID, clip2.SerClip?.SourceDataStorageID)
                || !string.Equals(clip1.SerClip?.DataEncodingID, clip2.SerClip?.DataEncodingID)
                || !new Serenity.Interfaces.DataSourceIDComparer().Equals(clip1.SerDataSource, clip2.SerDataSource))
            {
                return false;
            }

            bool timesOverlap = false;

            // The later-starting clip must begin no later than the earlier one ends, and touching
            // ends count: 10:00–10:05 and 10:05–10:10 overlap, while a second clip starting at
            // 10:06 does not.
            if (clip1.StartTime <= clip2.StartTime)
            {
                timesOverlap = clip1.EndTime >= clip2.StartTime;
            }
            else
            {
                timesOverlap = clip2.EndTime >= clip1.StartTime;
            }

            // A second test works from the end times, pairing the later-ending clip's start with
            // the other clip's end.
            if (!timesOverlap)
            {
                if (clip1.EndTime >= clip2.EndTime)
                {
                    timesOverlap = clip1.StartTime <= clip2.EndTime;
                }
                else
                {
                    timesOverlap = clip2.StartTime <= clip1.EndTime;
                }
            }

            return timesOverlap;
        }
    }
}
