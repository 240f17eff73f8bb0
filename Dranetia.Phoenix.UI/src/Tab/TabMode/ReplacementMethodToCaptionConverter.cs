/*
 * Turns a ReplacementMethodType into the localized caption shown for a sequence's replacement
 * method, for use in one-way WPF bindings.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>Converted used by SequenceTabModeView for converting the sequence's replacement method into an appropriate
  /// caption for display purposes.</summary>
  public class ReplacementMethodToCaptionConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Null or any value of another type skips the switch and falls through to return null.
      if (value is ReplacementMethodType)
      {
        ReplacementMethodType method = (ReplacementMethodType)value;
        switch (method)
        {
          case ReplacementMethodType.ONE_AT_A_TIME:
            return PhoenixStrings.SequenceReplacementModeOneAtATimeLabel;

          case ReplacementMethodType.FULL_GRID_AT_ONCE:
            return PhoenixStrings.SequenceReplacementModeFullGridLabel;
        }
      }

      // Reached for non-enum input and for enum values other than the two handled cases, so the
      // binding receives null.
      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A caption cannot be turned back into an enum value, so bindings using this converter must
      // be one-way.
      throw new NotSupportedException();
    }
  }
}
