namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// How a sequence swaps video.
    /// </summary>
    public enum ReplacementMethodType
    {
        ONE_AT_A_TIME,//Only replace one video at a time
        FULL_GRID_AT_ONCE //Only change the entire grid at once
    }
}
