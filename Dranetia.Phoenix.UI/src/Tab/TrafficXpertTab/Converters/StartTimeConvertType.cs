/*
 * Selects whether a start time converts to its time or to its date.
 */
namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab.Converters
{
    public enum StartTimeConvertType
    {
        Time,
        Date
    }
}
