using System;

namespace Dranetia.Phoenix.Maps.Models
{
    /// <summary>
    /// The values are distinct bits, so statuses combine; Added | Updated equals 3.
    /// </summary>
    [Flags]
    public enum MapMarkerStatus
    {
        Unmodified = 0,
        Added = 1,
        Updated = 2,
        Removed = 4
    }
}
