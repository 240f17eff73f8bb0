/*
 * Maps an owner's actual width to a notification panel size chosen by the converter parameter
 * (button width, panel height or font size). Widths fall into bands: below 200, below 300, below
 * 600, and 600 or more, with larger values in wider bands. The value must be a double and the
 * parameter non-null, or the conversion throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell.Notification
{
    /// <summary>
    /// Converts the actual width of an owner control to the button width, panel height
    /// or font size that can be used to display on that notification.
    /// </summary>
    public class ActualWidthToDoubleConverter : IValueConverter
    {
        /// <summary>
        /// The parameter's ToString() must equal one of these keys exactly.
        /// </summary>
        public const string BUTTON_WIDTH_KEY = "ButtonWidth";
        public const string PANEL_HEIGHT_KEY = "PanelHeight";
        public const string FONT_SIZE_KEY = "FontSize";
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var width = (double)value;
            // Example: width 250 skips this band; the next band gives 27.0 for PanelHeight. Width
            // exactly 200 also lands in the next band.
            if (width < 200.0)
            {
                switch (parameter.ToString())
                {
                    case BUTTON_WIDTH_KEY :
                        return 20.0;
                    case PANEL_HEIGHT_KEY :
                        return 24.0;
                    case FONT_SIZE_KEY :
                        return 9.0;
                }
            }
            if (width < 300.0)
            {
                switch (parameter.ToString())
                {
                    case BUTTON_WIDTH_KEY :
                        return 20.0;
                    case PANEL_HEIGHT_KEY :
                        return 27.0;
                    case FONT_SIZE_KEY :
                        return 10.0;
                }
            }
            if (width < 600.0)
            {
                switch (parameter.ToString())
                {
                    case BUTTON_WIDTH_KEY :
                        return 40.0;
                    case PANEL_HEIGHT_KEY :
                        return 30.0;
                    case FONT_SIZE_KEY :
                        return 11.0;
                }
            }
            // Width 600 or more uses this widest band.
            switch (parameter.ToString())
            {
                case BUTTON_WIDTH_KEY :
                    return 60.0;
                case PANEL_HEIGHT_KEY :
                    return 33.0;
                case FONT_SIZE_KEY :
                    return 12.0;
            }
            // An unknown key matches no case in any band, so it falls through every switch to
            // here.
            throw new ArgumentException("invalid parameter value.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
