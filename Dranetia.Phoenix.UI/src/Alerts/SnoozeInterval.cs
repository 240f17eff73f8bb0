using System;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Alerts
{
   /// <summary>
   /// Item for a snooze choice: a length in seconds and a label for display.
   /// </summary>
   public class SnoozeInterval
   {
      /// <summary>
      /// Gets or sets the value of this interval.
      /// </summary>
      public int Value { get; set; }

      /// <summary>
      /// Gets or sets the unit, such as "Seconds".
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Constructs a new SnoozeInterval.
      /// </summary>
      public SnoozeInterval(int value)
      {
         Value = value;

         // use the resource for the label
         IValueConverter converter = (Application.Current.FindResource("SecondsToLabelConverter") as IValueConverter);

         // set the name for this entry
         Name = converter.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture).ToString();
      }
   }
}
