/*
 * Reports whether a tab mode model's exact runtime type equals the Type given as the converter
 * parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public class TabModeModelToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TabModeModel tabModeModel = value as TabModeModel;

            if (tabModeModel != null)
            {
                // A parameter that is not a Type makes this cast throw, and a subclass of the
                // requested type does not match.
                Type requested = (Type) parameter;

                return tabModeModel.GetType().Equals(requested);
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
