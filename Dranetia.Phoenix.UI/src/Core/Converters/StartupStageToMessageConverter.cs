/*
 * Maps the application's startup stage to the status message shown while it loads. Four stages
 * have messages, and any other stage, including Unspecified, gives an empty string.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Startup;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class StartupStageToMessageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var stage = StartupStages.Unspecified;

            // A value that cannot be unboxed to StartupStages, such as null or a string, throws on
            // the cast. The exception is caught and an empty message is returned instead of a
            // binding error.
            try {
                stage = (StartupStages)value;
            } catch (Exception) {
                return string.Empty;
            }

            switch (stage) {
                case StartupStages.LoadingApplication:
                    return PhoenixStrings.LoadingApplication;

                case StartupStages.ConnectingToDecoders:
                    return PhoenixStrings.ConnectingToDecoders;

                case StartupStages.SynchronizingSystemTime:
                    return PhoenixStrings.SynchronizingTime;

                case StartupStages.LoadingSharedConfiguration:
                    return PhoenixStrings.LoadingSharedConfigurationMessage;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
