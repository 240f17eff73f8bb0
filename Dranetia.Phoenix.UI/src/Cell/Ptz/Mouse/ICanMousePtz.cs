using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.Interfaces.Dimensions;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse
{
    /// <summary>
    /// A cell that supports mouse ptz
    /// </summary>
    public interface ICanMousePtz : ICanPtz, IHaveTucsonController, IHaveSize
    {
        /// <summary>
        /// States whether or not mouse ptz is on at all times
        /// </summary>
        bool IsMousePtzAlwaysOn { get; }
        /// <summary>
        /// Lets the cell react to a user action before it runs, such as leaving playback to start
        /// PTZ; the bool reports whether the cell handled it.
        /// </summary>
        bool OnPerformingUserPlaybackAction(UserPlaybackAction action);
    }
}
