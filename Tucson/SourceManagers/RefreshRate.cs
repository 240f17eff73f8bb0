namespace Dranetia.Phoenix.UI.Tucson.SourceManagers
{
    /// <summary>
    /// How often a cell's overlays are redrawn, in frames a second; ordered from slowest to fastest.
    /// </summary>
    public enum RefreshRate
    {
        RtOff = 0,
        Twice = 2,
        Rt5Fps = 5,
        Eighth = 8,
        Rt10Fps = 10,
        Rt20Fps = 20,
        Fast = 30
    }
}
