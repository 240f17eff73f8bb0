/*
 * Holds the timeline's tick kinds and the modes for trimming clips. Code analysis rule CA1712 is
 * turned off around both enums.
 */
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
#pragma warning disable CA1712

    public enum TickType
    {
        MINOR,
        MAJOR
    }

    public enum ClipTrimMode
    {
        Normal,
        Toggled,
        Mouseover,
        Resize,
        Move
    }
#pragma warning restore CA1712
}
