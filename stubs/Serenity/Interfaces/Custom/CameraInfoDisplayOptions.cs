// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a cell's caption shows of its camera.
using System;

namespace Dranetia.Serenity.Interfaces.Custom
{
    [Flags]
    public enum CameraInfoDisplayOptions
    {
        Name = 1,
        Number = 2,
        NumberAndName = Name | Number
    }
}
