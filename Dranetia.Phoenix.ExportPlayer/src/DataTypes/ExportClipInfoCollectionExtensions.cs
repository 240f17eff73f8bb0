using System.Collections.Generic;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    /// <summary>
    /// Several helpful extensions to help analyze export clip metadata collections.
    /// </summary>
    public static class ExportClipInfoCollectionExtensions
    {
        /// <summary>
        /// Returns a collection of DateTimeRange structs from the underlying ExportClipModel collection.
        /// </summary>
        /// <param name="clips">The underlying collection of ExportClipModels.</param>        
        public static IEnumerable<DateTimeRange> ToDateTimeRanges(this ICollection<ExportClipModel> clips)
        {
            // This is an iterator, so the check runs on first enumeration. A null or empty
            // collection yields nothing instead of throwing.
            if (clips == null || clips.Count == 0) 
            {
                yield break;
            }

            foreach (var clip in clips) 
            {
                // Output follows the collection's order. A clip with null Metadata throws during
                // enumeration.
                yield return new DateTimeRange(clip.Metadata.StartTime, clip.Metadata.EndTime);

            }
        }
    }
}
