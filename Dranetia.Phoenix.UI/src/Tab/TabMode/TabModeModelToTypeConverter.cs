using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// This provides 2-way binding between a tab model and the deduced type of that tab.
    /// </summary>
    public class TabModeModelToTypeConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TabModeModel tabModel = value as TabModeModel;

            return (tabModel != null) ? tabModel.GetType() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Type tabType = value as Type;

            // Creates a new model with default settings, so nothing is carried over from the
            // previous model. The type needs a public parameterless constructor, and an abstract
            // type throws.
            return (tabType != null) ? Activator.CreateInstance(tabType) : null;
        }
    }
}
