/*
 * Moves the camera in pan and tilt one step at a time, up to Stop. The rotation is set so that
 * on-screen directions match the rotated video.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface IPanTiltComponent : IPtzComponent
    {
        VideoRotation Rotation { get; set; }

        Task PanLeft();

        Task PanRight();

        Task TiltUp();

        Task TiltDown();

        Task Stop();
    }
}
