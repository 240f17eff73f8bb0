using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    /// <summary>
    /// Turns joystick axes into PTZ commands; Rotation is applied so a push keeps matching the
    /// rotated picture.
    /// </summary>
    public interface IJoystickComponent : IPtzComponent
    {
        VideoRotation Rotation { get; set; }

        /// <summary>
        /// Handles new joystick data.
        /// </summary>
        /// <param name="x">
        /// Unitless integer in the range of -100 to 100 that represents the horizontal axis with -100 being hard left, 0 being neutral, and 100 being hard right.
        /// </param>
        /// <param name="y">
        /// Unitless integer in the range of -100 to 100 that represents the vertical axis with -100 being hard forward, 0 being neutral, and 100 being hard back.
        /// </param>
        /// <param name="z">
        /// Unitless integer in the range of -100 to 100 that represents the z-axis or zoom axis with -100 being hard forward, 0 being neutral, and 100 being hard back.
        /// </param>
        /// <param name="u">
        /// Unitless integer in the range of -100 to 100 that represents the auxiliary axis with 0 being neutral.
        /// </param>
        /// <returns>Task.</returns>
		Task HandleJoystickData(int x, int y, int z, int u);
    }
}
