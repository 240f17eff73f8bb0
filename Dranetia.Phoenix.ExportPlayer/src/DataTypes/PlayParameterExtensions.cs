using NodaTime;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    /// <summary>
    /// PlayParameterExtensions to help facilitate the PlayTime Range for KVS
    /// </summary>
    public static class PlayParameterExtensions
    {
        /// <summary>
        /// Determines if the current playTime (from clock) mathches the Start and End times of the specified ExportClipInfo.
        /// </summary>
        /// <param name="param">The current DateTime play time specified.</param>        
        /// <param name="clock">Nodatime clock used for comparison.</param>
        /// <param name="clip">The export clip to determine if the current play time should fall within it's range.</param>
        /// <returns>Returns true if the time is within the clip, or false if out of bounds.</returns>
        public static bool IsCurrentPlayTimeWithinClip(this PlayParameter param, IClock clock, ExportClipModel clip)
        {
            // The bounds come straight from the clip's metadata, so a null clip or Metadata throws
            // NullReferenceException. Whether the edges count as inside is decided by
            // IsCurrentPlayTimeWithinRange.
            return param.IsCurrentPlayTimeWithinRange(clock, clip.Metadata.StartTime, clip.Metadata.EndTime);
        }
    }
}
