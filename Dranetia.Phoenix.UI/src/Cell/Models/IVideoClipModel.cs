/*
 * Extends a clip with the video resolution it was recorded at.
 */
using System.Collections.Concurrent;
using Dranetia.Phoenix.UI.Playback.Bookmarks;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    public interface IVideoClipModel : IClipModel
    {
        System.Windows.Size Resolution { get; }
    }
}
