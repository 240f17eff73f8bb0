/*
 * Filters a sequence of trimmed clips using four bound values: clips, data source ID, encoding ID
 * and storage source. A clip is kept when its source and storage match and its encoding either
 * matches or may be ignored. Fewer than four values, a non-clip first value, or an empty source ID
 * all log and return null.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Collections.Generic;
using System.Globalization;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Exports.Converters
{
    public class ExportClipFilterByDataSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() < 4)
            {
                Log.Debug($"Unexpected values count {values.Count()}");
                return null;
            }

            var clips = values[0] as IEnumerable<TrimmedClipModel>;
            var dataSourceID = values[1] as string;
            // The encoding ID is not validated. Null or empty is a legal value that turns on the
            // relaxed match below.
            var dataEncodingID = values[2] as string;

            if (clips == null || string.IsNullOrEmpty(dataSourceID))
            {
                Log.Debug($"Invalid values clips={clips}, dataSourceID={dataSourceID}");
                return null;
            }

            // If values[3] cannot be unboxed as a StorageSource (for example null or an unset
            // binding value), the cast throws. The exception is logged and Unknown is kept.
            var dataStorageSource = StorageSource.Unknown;
            try
            {
                dataStorageSource = (StorageSource)values[3];
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            // The result is a lazy query, so it is re-evaluated each time it is enumerated.
            // Example: with encoding "" and storage DVR, a clip with encoding "x" passes. For any
            // other storage, only clips whose encoding is also "" pass, because null does not
            // equal "".
            return clips.Where(c => string.Equals(c.DataSourceID, dataSourceID) && c.DataStorageSource == dataStorageSource 
                && (string.Equals(c.DataEncodingID, dataEncodingID) 
                || (string.IsNullOrEmpty(dataEncodingID) && (dataStorageSource == StorageSource.OperationCenter || 
                                                            dataStorageSource == StorageSource.Unknown ||
                                                            dataStorageSource == StorageSource.DVR))));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
