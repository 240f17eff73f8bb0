using Dranetia.Phoenix.Common.Converters;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab.Converters
{
    /// <summary>
    /// Converts minutes to caption strings.
    /// </summary>
    public class AutoResetMinutesToCaptionConverter : MinutesToCaptionConverter
    {
    }
}
