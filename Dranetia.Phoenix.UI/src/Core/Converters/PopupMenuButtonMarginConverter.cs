/*
 * Gives each popup menu button a horizontal margin based on its place in its group. Neighbouring
 * buttons get a gap of 6, 3 on each side, and the group's outer edges get none.
 */
using Dranetia.Phoenix.UI.Core.Components.PopupMenu;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class PopupMenuButtonMarginConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) {
                return new Thickness(0, 0, 0, 0);
            }

            // A non-null value must be a PopupMenuItem or the cast throws. In a single-item group,
            // Index is 0 and IsLastItem is true, so the first-item margin (0,0,3,0) wins because
            // that check runs first.
            var menuItem = (PopupMenuItem)value;
            if (menuItem == null) {
                return new Thickness(0, 0, 0, 0);
            }

            // first item in group doesn't have a left margin
            if (menuItem.Index == 0) {
                return new Thickness(0, 0, 3, 0);
            }

            // last item in group doesn't have a right margin
            if (menuItem.IsLastItem) {
                return new Thickness(3, 0, 0, 0);
            }

            return new Thickness(3, 0, 3, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
