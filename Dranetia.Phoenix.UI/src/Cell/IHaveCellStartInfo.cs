using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Describes an object that can provide cell start information when being loaded in a workspace cell.
    /// </summary>
    public interface IHaveCellStartInfo
    {
        /// <summary>
        /// Sets information that can be used before the control is loaded
        /// </summary>
        void SetCellInfo(ISerCell cellInfo);

        /// <summary>
        /// Sets information that can be used before the control is loaded
        /// </summary>
        void SetPlaybackState(ISerPlaybackState playbackState);

        /// <summary>
        /// Gets a value indicating whether this <see cref="IHaveCellStartInfo"/> is currently scheduled for playback.
        /// </summary>
        bool isScheduledForPlayback { get; }
    }
}
