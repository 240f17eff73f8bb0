/*
 * Marks a camera as FIXED or PTZ.
 */
namespace Dranetia.Phoenix.UI.Core.Constants
{
#pragma warning disable CA1717
    public enum CameraType
    {
        FIXED,
        PTZ
    }
#pragma warning restore CA1717
}
