/*
 * Turns a decoder error into a message for the user, choosing the text by the exception's subtype
 * and formatting its DecoderId into it. A value that is not a DecoderException gives the generic
 * unknown-error string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tucson.Exceptions;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class DecoderExceptionToFriendlyMessageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (!(value is DecoderException decoderException)) {
                return PhoenixStrings.UnknownError;
            }

            // we already check for a null,so this conversion is safe to assume it's valid.
            var decoderId = decoderException.DecoderId;

            // Specific subtypes are tested first, in order. A new subtype needs its check placed
            // before the connection check below, because that check accepts any decoder exception.
            if (decoderException is DecoderOutOfDiskSpaceException) {
                return string.Format(PhoenixStrings.DecoderOutOfDiskSpace, decoderId);
            }

            if (decoderException is DecoderApiVersionException) {
                return string.Format(PhoenixStrings.DecoderApiVersionError, decoderId);
            }

            if (decoderException is DecoderConnectionException || decoderException is DecoderDisconnectedException || decoderException != null) {
                // default to connection error
                return string.Format(PhoenixStrings.DecoderProblemConnecting, decoderId);
            }

            return PhoenixStrings.DecoderUnknownError;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
