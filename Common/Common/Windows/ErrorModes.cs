using System;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The flags of Win32 SetErrorMode.
    /// </summary>
    [Flags]
    public enum ErrorModes : uint
    {
        SEM_NOGPFAULTERRORBOX = 0x0002
    }
}
