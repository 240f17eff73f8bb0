namespace Dranetia.Phoenix.UI.Timeline
{
    /// <summary>
    /// Spacing of the labelled ticks on a timeline ruler.
    /// </summary>
    public enum RulerZoomLevel
    {
        ZeroPointFiveSec,
        Fivesec,
        OneMin,
        FiveMin,
        TenMin,
        OneHour,
        SixHour,
        OneDay,
        OneWeek,
        OneMonth
    }
}
