/*
 * Defines a playback request that runs with a cancellation token, exposes its work as Task and has
 * a cancelled callback.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    public interface IPlaybackRequest
    {
        Task Run(CancellationToken token);
        Task Task { get; }
        void OnCancelled();
    }
}
