/*
 * Builds the selection caption for synchronized playback from four bound integers: selected count,
 * allowed count, maximum and hidden cell count. It picks one of four localized format strings. The
 * choice depends on whether the allowed count exceeds the maximum and whether any cells are
 * hidden.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SelectionCaptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other shape, such as an unset binding value or a boxed long, yields null instead
            // of a caption.
            if (values.Length == 4 && values[0] is int && values[1] is int && values[2] is int && values[3] is int)
            {
                int selectedCount = System.Convert.ToInt32(values[0]);
                int allowed = System.Convert.ToInt32(values[1]);
                int max = System.Convert.ToInt32(values[2]);
                int hiddenCells = System.Convert.ToInt32(values[3]);

                // Example: values 2, 6, 4, 0 take this branch and format with 2, 6, 4. With 3
                // hidden cells, 3 is passed first.
                if (allowed > max)
                {
                    if (hiddenCells == 0)
                    {
                        return string.Format(PhoenixStrings.SyncPlaybackSelectionLabelWithMax, selectedCount, allowed, max);
                    }
                    else
                    {
                        return string.Format(PhoenixStrings.SyncPlaybackSelectionLabelWithMaxWithHiddenCell, hiddenCells, selectedCount, allowed, max);
                    }
                }

                // Reached when allowed is at most max; the maximum is then left out of the format
                // arguments.
                if (hiddenCells == 0)
                {
                    return string.Format(PhoenixStrings.SyncPlaybackSelectionLabelNoMax, selectedCount, allowed);
                }
                else
                {
                    return string.Format(PhoenixStrings.SyncPlaybackSelectionLabelNoMaxWithHiddenCell, hiddenCells, selectedCount, allowed);
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
