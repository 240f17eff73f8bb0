using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Playback.Managers;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that communicates new sync playback play parameters that need to be used by the current sync playback manager.
    /// </summary>
    public class MultiTabSyncPlaybackChangeMessage : MessageBase
    {
        /// <summary>
        /// Gets the new play parameters that the sync playback manager needs to apply.
        /// </summary>
        public PlayParameter PlayParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiTabSyncPlaybackChangeMessage"/> class.
        /// </summary>
        /// <param name="playParameter">The new play parameters containing the new playback time that needs to be applied.</param>
        /// <param name="sender">The sending playback manager.</param>
        public MultiTabSyncPlaybackChangeMessage(PlayParameter playParameter, SyncPlaybackManager sender = null) : base(sender)
        {
            // The sender may be null, so recipients cannot rely on it being the playback manager
            // that changed.
            PlayParameter = playParameter;
        }
    }
}
