// The client's own type, kept here because the server SDK's stored user preferences carry it (the side panel's dock side).
namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// Where the Mission Control (Prime) panel sits in a tab window; the upper-case and other
    /// alternative names are the same values under the names some callers use.
    /// </summary>
    public enum PrimeDockPosition
    {
        None = 0,
        Left,
        Right,
        Bottom,
        Center,

        NONE = None,
        Default = None,
        Standalone = None,
        LEFT = Left,
        RIGHT = Right,
        Middle = Center
    }
}
