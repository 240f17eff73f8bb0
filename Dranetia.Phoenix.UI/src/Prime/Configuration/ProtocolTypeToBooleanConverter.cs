using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public class ProtocolTypeToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Checked when the bound protocol includes this checkbox's flag, e.g. a
        /// UDP_RTP_RTSPOverHTTP value checks the TCP_RTP box only if that value contains the
        /// TCP_RTP bit.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //value is a bound ProtocolType
            if (value == null) return DependencyProperty.UnsetValue;
            if (!(value is ProtocolType protocolType)) return DependencyProperty.UnsetValue;

            //parameter is a constant, representing one of the check box options
            if (!(parameter is ProtocolType checkBoxProtocolType)) return Binding.DoNothing;

            return protocolType.HasFlag(checkBoxProtocolType);
        }

        /// <summary>
        /// Returns the whole protocol value, not a single flag, chosen by which box changed and
        /// whether it is now checked.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //value is a checkbox value
            var isChecked = value as bool?;

            //parameter is the constant, representing one of the check box options
            if (!(parameter is ProtocolType protocolType)) return Binding.DoNothing;

            // A null checkbox state is treated as unchecked.
            if (isChecked == true)
            {
                //Correspond the checkbox to ProtocolType
                //NOTE: More values will need to be added here as we support radio buttons, not just checkboxes
                switch(protocolType)
                {
                    case ProtocolType.UDP_RTP_RTSPOverHTTP: return ProtocolType.UDP_RTP;      //NOTE: Could instead do a bitwise OR, but using ProtocolType enum overrides for code readability
                    case ProtocolType.TCP_RTP: return ProtocolType.TCP_RTP;
                    default: return ProtocolType.AnySupported;                                //This is in case an unknown type is passed in...not expected.
                }
            }
            else
            {
                //Correspond the checkbox to ProtocolType
                //NOTE: More values will need to be added here as we support radio buttons, not just checkboxes
                switch (protocolType)
                {
                    case ProtocolType.UDP_RTP_RTSPOverHTTP: return ProtocolType.TCP_RTP;
                    case ProtocolType.TCP_RTP: return ProtocolType.RTSPOverHTTP;              //NOTE: Could instead do a bitwise AND, but using ProtocolType enum overrides for code readability
                    default: return ProtocolType.UDP_RTP;                                     //This is in case an unknown type is passed in...not expected.
                }
            }
        }
    }
}
