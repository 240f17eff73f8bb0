using System;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// SystemParametersInfo flags: whether a change is written to the user profile and broadcast.
    /// </summary>
    [Flags]
    public enum SPIF : uint
    {
        None = 0,
        UpdateIniFile = 1,
        SendChange = 2
    }
}
