using System.Globalization;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Core.Converters;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    /// <summary>
    /// The label of a snooze interval given in seconds. The converter is a WPF value converter, which Mono cannot load.
    /// </summary>
    public class SecondsToLabelConverterTests
    {
        private static object Label(int seconds)
        {
            return new SecondsToLabelConverter().Convert(seconds, typeof(string), null, CultureInfo.CurrentUICulture);
        }

        [WpfFact]
        public void AnHourUpToNinetyMinutes_IsLabelledInHours()
        {
            Assert.Equal(string.Format(PhoenixStrings.TimeSpanMinutesLabel, 1.5), Label(90));
            Assert.Equal(string.Format(PhoenixStrings.TimeSpanHoursLabel, 1), Label(3600));
            Assert.Equal(string.Format(PhoenixStrings.TimeSpanHoursSecondsLabel, 1, 1), Label(3601));
            Assert.Equal(string.Format(PhoenixStrings.TimeSpanHoursMinutesLabel, 1, 30), Label(5400));
        }
    }
}
