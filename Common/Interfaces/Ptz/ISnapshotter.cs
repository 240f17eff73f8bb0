using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// Takes still images of a video, e.g. for a zoom map's picture-in-picture.
    /// </summary>
    public interface ISnapshotter
    {
        /// <summary>
        /// The path of the image file written, or null when none could be taken.
        /// </summary>
        Task<string> TakeSnapshotAsync(CancellationToken cancellationToken);
    }
}
