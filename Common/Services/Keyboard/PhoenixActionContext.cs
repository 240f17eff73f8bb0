using System;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// Where an action's shortcut works; two actions may share keys when their contexts don't overlap.
    /// </summary>
    [Flags]
    public enum PhoenixActionContext
    {
        Live = 1,
        Playback = 2,
        Ptz = 4,
        All = Live | Playback | Ptz
    }
}
