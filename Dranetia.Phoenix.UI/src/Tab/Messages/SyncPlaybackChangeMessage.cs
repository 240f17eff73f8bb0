using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that signals a change that the system has entered or exited sync playback.
    /// </summary>
    public class SyncPlaybackChangeMessage : MessageBase
    {
        /// <summary>
        /// Gets a value indicating whether sync playback is currently active.
        /// </summary>
        public bool IsSyncPlaybackActive { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncPlaybackChangeMessage"/> class.
        /// </summary>
        /// <param name="active">Indicates whether sync playback is currently active (true) or inactive (false).</param>
        public SyncPlaybackChangeMessage(bool active)
        {
            // true on entering sync playback, false on leaving it.
            IsSyncPlaybackActive = active;
        }
    }
}
