namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Picks a time range for an edit form (a <see cref="DranetiaDateTimeRangePanel"/>).
    /// </summary>
    public class DranetiaDateTimeRangePicker : DranetiaDateTimeRangePanel
    {
    }
}
