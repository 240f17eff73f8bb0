/*
 * Converts a destination status into localized display text for WPF bindings, one way only. Each
 * "Arrived" pending state shares the text of the matching plain pending state, so the user does
 * not see the difference.
 */
namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher
{
    using Dranetia.Phoenix.Common.Resources;
    using Dranetia.Phoenix.UI.Prime.Salvo.Models;
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class DestinationStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values of any other type, including null, return null rather than throwing.
            if (value is DestinationStatus)
            {
                switch ((DestinationStatus)value)
                {
                    case DestinationStatus.Accepted:
                        return PhoenixStrings.DestinationStatusAccepted;
                    case DestinationStatus.Denied:
                        return PhoenixStrings.DestinationStatusDenied;
                    case DestinationStatus.Displayed:
                        return PhoenixStrings.DestinationStatusDisplayed;
                    case DestinationStatus.Offline:
                        return PhoenixStrings.DestinationStatusOffline;
                    case DestinationStatus.Error:
                        return PhoenixStrings.DestinationStatusError;
                    case DestinationStatus.PendingAcceptance:
                    case DestinationStatus.ArrivedPendingAcceptance:
                        return PhoenixStrings.DestinationStatusPendingAcceptance;
                    case DestinationStatus.PendingDisplay:
                    case DestinationStatus.ArrivedPendingDisplay:
                        return PhoenixStrings.DestinationStatusPendingDisplay;
                    case DestinationStatus.Timeout:
                        return PhoenixStrings.DestinationStatusTimeout;
                    // Unknown and any status not listed give an empty string. Only a non-status
                    // input gives null.
                    case DestinationStatus.Unknown:
                    default:
                        return string.Empty;
                }
            }
            return null;
        }

        /// <summary>
        /// Only one-way bindings are supported; a write-back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
