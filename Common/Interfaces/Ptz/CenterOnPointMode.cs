namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// How a camera centers on a point that the user picks on its video.
    /// </summary>
    public enum CenterOnPointMode
    {
        None,
        Auto,
        Center,
        Everywhere,
        Position,
        RelativeMove,
        AbsoluteMove,
        AlwaysZoom,
        Both,
        CenterOnSceenCenter
    }
}
