/*
 * Shows the camera zoom status only when the PTZ feature is available and the camera reports a
 * status other than None.
 */
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class CameraZoomStatusVisibilityConverter : PtzFeatureToVisibilityConverter
    {
        protected override bool IsFeatureVisible(bool isFeatureAvailable, CameraPtzStatus cameraPtzStatus)
        {
            return isFeatureAvailable && cameraPtzStatus != CameraPtzStatus.None;
        }
    }
}
