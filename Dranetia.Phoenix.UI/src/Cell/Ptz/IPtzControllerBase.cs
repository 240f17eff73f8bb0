/*
 * Common base for PTZ controllers: accepts raw joystick axis values.
 */
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public interface IPtzControllerBase
    {
        Task HandleJoystickData(int x, int y, int z, int u);
    }
}
