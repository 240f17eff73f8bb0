namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Which data sources a sequence uses.
    /// </summary>
    public enum DataSourcesToIncludeMode
    {
        ALL,         //All datasources in the system are in the sequence
        SELECTED    //Only the selected datasourcs
    }
}
