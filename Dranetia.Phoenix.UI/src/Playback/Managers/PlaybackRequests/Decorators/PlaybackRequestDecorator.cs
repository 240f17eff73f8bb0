using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests.Decorators
{
    /// <summary>
    /// An abstract request decorator for the <see cref="IPlaybackRequest"/> interface.
    /// </summary>
    public abstract class PlaybackRequestDecorator : IPlaybackRequest
    {
        #region Protected

        /// <summary>
        /// The request being decorated.
        ///
        /// <see cref="IPlaybackRequest.Task"/>
        /// </summary>
        protected IPlaybackRequest DecoratedRequest { get; }

        /// <summary>
        /// The playback settings.
        /// </summary>
        protected IPlaybackRequestAbilities PlaybackAbilities { get; }

        /// <summary>
        /// CTOR
        /// </summary>
        public PlaybackRequestDecorator(IPlaybackRequest decoratedRequest, IPlaybackRequestAbilities playbackAbilities)
        {
            // Run is left to subclasses; cancellation and completion pass straight through to the
            // wrapped request unless overridden.
            DecoratedRequest = decoratedRequest;
            PlaybackAbilities = playbackAbilities;
        }

        #endregion Protected

        #region IPlaybackRequest

        /// <summary>
        /// <see cref="IPlaybackRequest.Run(CancellationToken)"/>
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public abstract Task Run(CancellationToken token);

        /// <summary>
        /// <see cref="IPlaybackRequest.OnCancelled"/>
        /// </summary>
        public virtual void OnCancelled()
        {
            // Cancels the wrapped request so that its Task, which this decorator exposes, ends
            // cancelled too.
            DecoratedRequest.OnCancelled();
        }

        /// <summary>
        /// <see cref="IPlaybackRequest.Task"/>.
        /// </summary>
        public virtual Task Task => DecoratedRequest.Task;

        #endregion IPlaybackRequest
    }
}
