using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Converters {
    /// <summary>
    /// Normalises the several data source types to a model the list can bind. Unrecognised values
    /// leave the target unchanged.
    /// </summary>
    public class SerDataSourceToDataSourceModelConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            switch (value) {
                case UI.Prime.SourceList.IxmeriaDataSourceModel modelToConvert:
                    // An existing IxmeriaDataSourceModel is rebuilt from its SerDataSource rather than
                    // reused, unless it has no source.
                    return modelToConvert.SerDataSource != null
                        ? new UI.Prime.SourceList.IxmeriaDataSourceModel(modelToConvert.SerDataSource)
                        : modelToConvert;

                // This case must stay after the IxmeriaDataSourceModel case if that model derives from
                // DataSourceModel, or the rebuild would be skipped.
                case Common.Model.DataSourceModel dataSourceModel:
                    return dataSourceModel;

                case Serenity.Interfaces.ISerDataSource dataSource:
                    return new UI.Prime.SourceList.IxmeriaDataSourceModel(dataSource);
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
