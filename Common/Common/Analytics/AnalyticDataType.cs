namespace Dranetia.Phoenix.Common.Analytics
{
    /// <summary>
    /// Which analytic data a session is built from: the freely available data, or all of it.
    /// </summary>
    public enum AnalyticDataType
    {
        Free,
        All
    }
}
