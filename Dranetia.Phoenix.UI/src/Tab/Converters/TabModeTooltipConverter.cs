/*
 * Gives the tooltip text for a tab's mode icon. Only the alarm sequence and live sequence modes
 * have text; other modes get null, and input that is not a mode leaves the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tab.TabMode;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabModeTooltipConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TabModeModel tabModeModel)
            {
                // This test runs before the sequence test, so a mode that passes both type tests
                // gets the alarm-sequence text.
                if (tabModeModel is AlarmSequenceTabModeModel)
                {
                    return PhoenixStrings.AlarmSequenceTabIconTooltip;
                }
                else if (tabModeModel is SequenceTabModeModel)
                {
                    return PhoenixStrings.LiveSequenceTabIconTooltip;
                }
                else
                {
                    // A null tooltip means no tooltip is shown for these modes.
                    return null;
                }
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
