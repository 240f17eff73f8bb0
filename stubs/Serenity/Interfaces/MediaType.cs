// Stand-in for the video management server's client SDK (Dranetia.Serenity): MediaType.
using System;

namespace Dranetia.Serenity.Interfaces
{
    /// <summary>
    /// Media of clips; flags, so that VIDEO | AUDIO asks for both.
    /// </summary>
    [Flags]
    public enum MediaType
    {
        AUDIO = 1,
        VIDEO = 2,
        Video = VIDEO
    }
}
