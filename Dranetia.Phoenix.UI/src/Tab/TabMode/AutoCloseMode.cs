namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Whether a tab closes itself.
    /// </summary>
    public enum AutoCloseMode
    {
        NOT_ENABLED, //auto close is off
        TIMER_BASED, //auto close after the seconds
    }
}
