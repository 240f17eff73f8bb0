/*
 * Fills a thumbnail request from the clips covering its timestamp, inclusive at both ends. When
 * several overlap, the one with the largest resolution area is chosen, and its SerClip takes the
 * snapshot at the requested width.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.UI.Cell.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel
{
    public static class LoadThumbnailRequestExtensions
    {
        public static async Task Execute(this LoadThumbnailRequest request, IEnumerable<IVideoClipModel> clips)
        {
            // Null clips, no covering clip or a chosen clip without SerClip all leave the request
            // unchanged.
            if (clips == null) return;
            var intersectingClips = clips.Where(clip => clip.StartTime <= request.Timestamp && clip.EndTime >= request.Timestamp).ToList();
            if (!intersectingClips.Any()) return;
            var clip = intersectingClips.Count == 1 ? intersectingClips[0] : intersectingClips.OrderByDescending(clip => clip.Resolution.GetArea()).First();
            if (clip?.SerClip != null)
            {
                request.ThumbnailRetrieved = await clip.SerClip.GetSnapShotAsync(request.Timestamp, request.Width);
                request.FromCache = false;
            }
        }
    }
}
