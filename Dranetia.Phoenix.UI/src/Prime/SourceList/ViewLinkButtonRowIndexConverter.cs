using Dranetia.Phoenix.Common.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Resolves the appropriate Grid.RowIndex to use for the View Link button. 
    /// Used to handle the corner case when the View Link button overlaps the datasource title.
    /// </summary>
    public class ViewLinkButtonRowIndexConverter : IMultiValueConverter
    {
        /// <summary>
        /// The row index the button will be set to when there is no overlap.
        /// </summary>
        public int DefaultRowIndex { get; set; } = 1;

        /// <summary>
        /// The intended padding between the bottom of the datasource's title and the button.
        /// Based off of the button's margin which is 1px about the Grid row it's laid out in (which has 1px height).
        /// </summary>
        public double PaddingInBetween { get; set; } = 4;

        /// <summary>
        /// The row index to use when there is overlap.
        /// </summary>
        public int FixOverlapRowIndex { get; set; }

        /// <summary>
        /// Values must arrive as container height, button height, then text block height.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int valueIndex = 0;
            int rowIndex = DefaultRowIndex;

            double containerHeight = values.ExtractValue<double>(valueIndex++);
            double buttonHeight = values.ExtractValue<double>(valueIndex++);
            double textBlockHeight = values.ExtractValue<double>(valueIndex++);

            // Any zero or missing height, as before layout, keeps the default row.
            if (containerHeight > 0 && buttonHeight > 0 && textBlockHeight > 0)
            {
                // E.g. text 20 + padding 4 + button 16 = 40 exceeds a container of 36, so the fix
                // row is used.
                if (textBlockHeight + PaddingInBetween + buttonHeight > containerHeight)
                {
                    rowIndex = FixOverlapRowIndex;
                }
            }

            return rowIndex;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
