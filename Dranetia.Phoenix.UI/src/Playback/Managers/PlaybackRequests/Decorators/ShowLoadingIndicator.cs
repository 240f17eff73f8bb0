/*
 * Wraps a playback request so that every current member shows a sticky loading indicator for as
 * long as the wrapped request runs.
 */
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests.Decorators
{
    public class ShowLoadingIndicator : PlaybackRequestDecorator
    {
        public ShowLoadingIndicator(IPlaybackRequest decoratedRequest, IPlaybackRequestAbilities playbackAbilities) :
            base(decoratedRequest, playbackAbilities)
        {
        }

        public override async Task Run(CancellationToken token)
        {
            // ToList starts every indicator before the request runs. Disposing the combined
            // handles ends them all, whether the run completes, throws or is cancelled.
            using (new CompositeDisposable(PlaybackAbilities.GetCurrentMembers().Select(p => p.StartStickyLoading()).ToList()))
            {
                await DecoratedRequest.Run(token);
            }
        }
    }
}
