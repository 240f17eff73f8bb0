// Stand-in for the video management server's client SDK (Dranetia.Serenity): the time settings of a system.
using System;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigTime
    {
        DateTime? Time { get; }
    }
}
