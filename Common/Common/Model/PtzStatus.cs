using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// The PTZ states a stored cell keeps (as the number of its CameraPtzStatus).
    /// </summary>
    public static class PtzStatus
    {
        public const int None = (int)CameraPtzStatus.None;
    }
}
