/*
 * Maps each of four StorageSource values to a localized PhoenixStrings label for display, and maps
 * those same labels back to the enum when a bound control writes a string. Convert and ConvertBack
 * are inverses only for those four values: any other StorageSource converts to null, and any
 * unmatched input converts back to StorageSource.None.
 */
using System;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Serenity.Interfaces.Custom;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class DataStorageStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is StorageSource)
            {
                StorageSource val = (StorageSource)value;
                // Each handled member is checked in turn, and StorageSource.None or any other
                // member falls through to the null return below.
                if (val == StorageSource.JPEG)
                    return PhoenixStrings.DownloadedFromCameraItem;
                else if (val == StorageSource.Recorded)
                    return PhoenixStrings.AvailableFromCameraItem;
                else if (val == StorageSource.DataOpsDefaults)
                    return PhoenixStrings.DefaultRecordedFootageItem;
                else if (val == StorageSource.TieredAndRecorded)
                    return PhoenixStrings.AllRecordedItem;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Matching is an exact, case-sensitive comparison of the incoming string against
                // the current PhoenixStrings values.
                if (object.Equals(value, PhoenixStrings.DownloadedFromCameraItem))
                    return StorageSource.JPEG;
                else if (object.Equals(value, PhoenixStrings.AvailableFromCameraItem))
                    return StorageSource.Recorded;
                else if (object.Equals(value, PhoenixStrings.DefaultRecordedFootageItem))
                    return StorageSource.DataOpsDefaults;
                else if (object.Equals(value, PhoenixStrings.AllRecordedItem))
                    return StorageSource.TieredAndRecorded;
            }

            // Reached for non-string input, including null, and for strings that match no label.
            return StorageSource.None;
        }
    }
}
