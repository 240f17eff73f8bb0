using System;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The flags of Win32 SendMessageTimeout.
    /// </summary>
    [Flags]
    public enum SendMessageTimeoutFlags : uint
    {
        SMTO_BLOCK = 0x1,
        SMTO_ABORTIFHUNG = 0x2,
        SMTO_NOTIMEOUTIFNOTHUNG = 0x8
    }
}
