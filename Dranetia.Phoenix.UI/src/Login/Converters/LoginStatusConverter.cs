/*
 * Converter that maps a login status either to the visibility of an error area or to the error
 * text to show, depending on the binding's target type. Only the three failure statuses in the set
 * make the area visible, and the text comes from one of two localized messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Login.Converters
{
    public class LoginStatusConverter : IValueConverter
    {
        /// <summary>
        /// Failure statuses for which the error area is shown; any other status, or no status at
        /// all, collapses it.
        /// </summary>
        private static readonly HashSet<LoginStatus> VISIBLE_LOGIN_STATUSES = new HashSet<LoginStatus>
        {
            LoginStatus.ConnectionFailed,
            LoginStatus.Unauthorized,
            LoginStatus.Error
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LoginStatus? loginStatus = default;
            // A value of any other type leaves loginStatus null, which yields Collapsed or an
            // empty string below.
            if (value is LoginStatus?)
            {
                loginStatus = value as LoginStatus?;
            }
            else if (value is LoginStatus)
            {
                loginStatus = (LoginStatus)value;
            }

            if (targetType == typeof(Visibility))
            {
                // Visibility targets are answered here and never reach the text branch.
                return loginStatus != null && VISIBLE_LOGIN_STATUSES.Contains(loginStatus.Value) ? Visibility.Visible : Visibility.Collapsed;
            }

            if (loginStatus != null)
            {
                switch (loginStatus.Value)
                {
                    // Connection failures get the HTTP communication message, while Unauthorized
                    // and Error share the Serenity communication message.
                    case LoginStatus.ConnectionFailed:
                        return PhoenixStrings.HttpCommunicationErrorMessage;

                    case LoginStatus.Unauthorized:
                    case LoginStatus.Error:
                        return PhoenixStrings.SerenityCommunicationErrorMessage;

                    default:
                        return string.Empty;
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
