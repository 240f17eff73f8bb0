/*
 * Multi-binding converter that picks which UTC timestamp a video cell shows and hands it to a
 * lazily created UtcToLocalTimeConverter. It expects the cell view model, the playback timestamp
 * and the sync-playback timestamp, in that order. It falls back to the current moment whenever
 * that input is incomplete.
 */
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.UI.Cell;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Converts a cell's UTC playback timestamp into local time.
    /// </summary>
    public class CameraDateTimeConverter : IMultiValueConverter
    {
        private UtcToLocalTimeConverter _converter;
        public UtcToLocalTimeConverter Converter
        {
            get
            {
                // The inner converter is created on first use and reused for later conversions by
                // this converter instance.
                if (_converter == null)
                {
                    _converter = new UtcToLocalTimeConverter();
                }
                return _converter;
            }
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 3)
            {
                return Converter.Convert(DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc).ToLocalTime(), targetType, parameter, culture);
            }
            var cellPlayback = (VideoCellViewModelBase)values[0];
            DateTime? playbackTimestampUtc = null;
            // Bindings that have not resolved deliver DependencyProperty.UnsetValue, which would
            // fail the DateTime cast, so that value is treated as no timestamp.
            if (values[1] != DependencyProperty.UnsetValue)
            {
                playbackTimestampUtc = (DateTime)values[1];
            }

            DateTime? syncPlaybackTimestampUtc = null;
            if (values[2] != DependencyProperty.UnsetValue)
            {
                syncPlaybackTimestampUtc = (DateTime)values[2];
            }

            if (cellPlayback != null
                && playbackTimestampUtc.HasValue
                && syncPlaybackTimestampUtc.HasValue)
            {
                // Once sync playback has been triggered on the cell, the shared sync timestamp
                // wins over the cell's own playback timestamp.
                var timestampUtcInCellTimeZone = cellPlayback.CellPlaybackHelper.HasSyncPlaybackTriggered() 
                    ? syncPlaybackTimestampUtc.Value 
                    : playbackTimestampUtc.Value;
                return Converter.Convert(timestampUtcInCellTimeZone, targetType, parameter, culture);
            }

            return Converter.Convert(DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc).ToLocalTime(), targetType, parameter, culture);
        }

        /// <summary>
        /// Converting back is not supported, so bindings using this converter must be one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
