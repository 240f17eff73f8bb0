using System;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    /// <summary>
    /// Which axes of a PTZ velocity differ from the one sent before.
    /// </summary>
    [Flags]
    public enum VelocityComparisonResult
    {
        None = 0,
        IsEqual = None,
        FirstTimeSendingVelocity = 1,
        XVelocityNeedsUpdated = 2,
        YVelocityNeedsUpdated = 4,
        ZVelocityNeedsUpdated = 8
    }
}
