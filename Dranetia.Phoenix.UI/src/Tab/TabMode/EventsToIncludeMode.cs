namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Which events feed an alarm sequence.
    /// </summary>
    public enum EventsToIncludeMode
    {
        ALERT_BASED,    //Alert entities.
        SELECTED,    //Specific events the user selects.
        ALL = ALERT_BASED    //Every alert on the data source.
    }
}
