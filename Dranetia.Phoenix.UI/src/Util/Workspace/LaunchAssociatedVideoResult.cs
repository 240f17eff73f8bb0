namespace Dranetia.Phoenix.UI.Util.Workspace
{
    /// <summary>
    /// The outcome of opening the video associated with an alert or a data source.
    /// </summary>
    public enum LaunchAssociatedVideoResult
    {
        Launched,
        NoDataSources,
        Failed
    }
}
