/*
 * Converts a destination status into a small status icon for WPF bindings, one way only. Denied,
 * accepted and warning images are looked up by resource key on first use and then cached. Pending
 * and unknown states map to a null image, so nothing is drawn for them.
 */
namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher
{
    using Dranetia.Phoenix.UI.Prime.Salvo.Models;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    public class DestinationStatusToStatusImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Cached images, filled lazily by their properties and left null until a lookup succeeds.
        /// </summary>
        private ImageSource _denied;
        private ImageSource _accepted;
        private ImageSource _warning;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The value is unboxed without a type check, so a non-null value of another type
                // throws here. Null falls through to Unknown.
                switch ((DestinationStatus)value)
                {
                    case DestinationStatus.Denied:
                        return Denied;
                    case DestinationStatus.Accepted:
                    // Displayed shares the accepted icon, and Timeout, Offline and Error share the
                    // warning icon.
                    case DestinationStatus.Displayed:
                        return Accepted;
                    case DestinationStatus.Timeout:
                    case DestinationStatus.Offline:
                    case DestinationStatus.Error:
                        return Warning;
                    case DestinationStatus.PendingAcceptance:
                    case DestinationStatus.PendingDisplay:
                    case DestinationStatus.ArrivedPendingAcceptance:
                    case DestinationStatus.ArrivedPendingDisplay:
                        return Pending;
                    default:
                        return Unknown;
                }
            }
            return Unknown;
        }

        /// <summary>
        /// Throws, so the converter can only be used in bindings that do not write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public ImageSource Denied
        {
            get
            {
                // Without a running application no lookup happens and null is returned; the lookup
                // is retried on the next read. FindResource throws if the key is absent.
                if (this._denied == null && Application.Current != null)
                {
                    this._denied = (ImageSource)Application.Current.FindResource("Denied12x12AlertAImage");
                }

                return this._denied;
            }
        }

        public ImageSource Accepted
        {
            get
            {
                if (this._accepted == null && Application.Current != null)
                {
                    this._accepted = (ImageSource)Application.Current.FindResource("CheckCircle12x12StatusB1Image");
                }

                return this._accepted;
            }
        }

        public ImageSource Warning
        {
            get
            {
                if (this._warning == null && Application.Current != null)
                {
                    this._warning = (ImageSource)Application.Current.FindResource("Warning16x14WarnAImage");
                }

                return this._warning;
            }
        }

        /// <summary>
        /// Pending states intentionally resolve to no image, just like Unknown.
        /// </summary>
        public ImageSource Pending => null;

        public ImageSource Unknown
        {
            get { return null; }
        }
    }
}
