/*
 * Decides side panel visibility from a bool and the tab mode: Visible only when the bool is false
 * and the mode reports its side panel as visible, Collapsed otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Converter between the <see cref="TabModeModel.IsSidePanelExpanded"/> and <see cref="TabModeModel.IsSidePanelVisible"/>
    /// properties and the visibility of the sidepanel.
    /// </summary>
    public class SidePanelVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or values of other types such as
            // DependencyProperty.UnsetValue during binding setup, give Collapsed rather than an
            // exception.
            if (values.Length >= 2 
                && values[0] is bool 
                && values[1] is TabModeModel)
            {
                var isSidePanelCollapsed = (bool) values[0];
                var tabMode = (values[1] as TabModeModel);

                if (!isSidePanelCollapsed && tabMode.IsSidePanelVisible)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
