using System.Collections.Generic;
using System.Threading.Tasks;
using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Receives what the engine reports of a video stream.
    /// </summary>
    public interface IReceiveStreamMessages
    {
        void OnOut();

        void OnWarning(StreamError warning, VideoInfo info, DecoderBase decoder);

        /// <summary>
        /// Ends the state OnWarning began.
        /// </summary>
        void OnWarningCleared();

        void OnVideoCellChange(double aspectRatio);

        void OnDegraded(VideoDegradedMessage message);

        /// <summary>
        /// The only asynchronous report, so callers can await how the receiver handles the error.
        /// </summary>
        Task OnError(BasicStreamErrorMessage message);

        void OnRebufferingStarted(Instant time);

        void OnBufferingPercentChange(int percentBuffered);

        bool IsValidMessageRecipient(int videoId);

        void OnLineCountersChanged(IList<string> changedCounterIds);
    }
}
