/*
 * Formats the configured and observed stream bitrates as a single "configured, observed" text.
 * Each rate is shown as the input divided by 1000 and rounded to a whole number. A missing
 * configured value shows an unavailable label, and an observed zero shows a calculating label. Any
 * exception during conversion, such as a value of the wrong type, returns Binding.DoNothing so the
 * target keeps its previous text.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class VideoStatsBitratesToTextConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the configured bitrate and values[1] is the observed bitrate.
        /// </summary>
        private const int NUM_VALUES = 2;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != NUM_VALUES)
            {
                throw new ArgumentException($"{nameof(VideoStatsBitratesToTextConverter)} requires {NUM_VALUES} parameters.");
            }

            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            try
            {
                string configuredBitrateText = ConvertConfiguredBitrateToText(values[0]);
                string observedBitrateText = ConvertObservedBitrateToText(values[1]);

                return $"{configuredBitrateText}, {observedBitrateText}";
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string ConvertConfiguredBitrateToText(object value)
        {
            // Note that StreamDetail.Bitrate is in bps.
            int? bitrateInKbps = (int?)value;
            // The cast above needs values[0] to be a boxed int or null; any other type throws
            // InvalidCastException, which Convert's catch turns into DoNothing.
            if (!bitrateInKbps.HasValue)
            {
                return PhoenixStrings.VideoStatsConfiguredBitrateUnavailable;
            }

            // Example: 2048000 becomes 2048, and 1234567 becomes 1234.567, which rounds to 1235.
            double kbps = Math.Round(bitrateInKbps.Value * 0.001, 0);
            return $"{kbps}";
        }

        private string ConvertObservedBitrateToText(object value)
        {
            // Note that VideoRenderStats.Bitrate is in bps.
            int bitrateInKbps = System.Convert.ToInt32(value);
            // Zero is treated as not yet measured rather than as a real zero rate.
            if (bitrateInKbps == 0)
            {
                return PhoenixStrings.VideoStatsCalculating;
            }

            double kbps = Math.Round(bitrateInKbps * 0.001, 0);
            return $"{kbps}";
        }
    }
}
