using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Converter that converts from a TabModeModel to a visibility value via comparison of the TabModeModel to a TabModeType
    /// or %Type. An arguement to the convert determines what to when attempting a conversion. If the TabModeModel matches
    /// or is assignable, then Visible is used, otherwise Collapsed.
    /// </summary>
    public class TabModeModelToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                TabModeModel tabModeModel = value as TabModeModel;

                if (tabModeModel != null)
                {
                    // A TabModeType parameter compares the mode's enum. A Type parameter also
                    // matches subclasses and implemented interfaces. Any other parameter gives
                    // Collapsed.
                    if (parameter is TabModeType)
                    {
                        TabModeType tabModeType = (TabModeType)parameter;

                        if (tabModeModel.TabModeType == tabModeType)
                        {
                            return Visibility.Visible;
                        }
                    }
                    else
                    {
                        Type parameterType = parameter as Type;
                        if (parameterType != null
                            && parameterType.IsAssignableFrom(tabModeModel.GetType()))
                        {
                            return Visibility.Visible;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as one from a TabModeType getter, are logged and give
                // Collapsed.
                Log.DebugException(ex);
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
