/*
 * Chooses a tab's text brush from its definition model and its active flag. Only Normal tabs with
 * Collaborative scope get the collaborative colours, and every other tab uses the standard active
 * or inactive brush. The four brushes are read from the application resources once, in the static
 * constructor.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabForegroundColorConverter : IMultiValueConverter
    {
        /// <summary>
        /// This runs once, on first use of the type, so Application.Current resources must be
        /// available by then. Later changes to these resource keys are not picked up.
        /// </summary>
        static TabForegroundColorConverter()
        {
            CollaborativeBrush = Application.Current.Resources["ColorMode3ABrush"] as SolidColorBrush;
            InactiveCollaborativeBrush = Application.Current.Resources["ColorMode3B1Brush"] as SolidColorBrush;
            StandardTabForeground = Application.Current.Resources["TabActiveTabForegroundBrush"] as SolidColorBrush;
            InactiveTabForeground = Application.Current.Resources["TabInactiveTabForegroundBrush"] as SolidColorBrush;
        }

        private static SolidColorBrush CollaborativeBrush { get; set; }
        private static SolidColorBrush InactiveCollaborativeBrush { get; set; }
        private static SolidColorBrush StandardTabForeground { get; set; }
        private static SolidColorBrush InactiveTabForeground { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly three values must be bound, although only the first two are read. Any other
            // count, or an unset first or second value, leaves the current brush unchanged.
            if (values == null || values.Length != 3 || values[0] == DependencyProperty.UnsetValue
                || values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }
            // A wrong type also leaves the brush unchanged, rather than clearing it.
            if (!(values[0] is TabDefinitionModel) || !(values[1] is bool))
            {
                return Binding.DoNothing;
            }
            var tabModel = (TabDefinitionModel)values[0];
            var active = (bool)values[1];
            var tabScope = tabModel.TabScope;
            // Example: an active Global Normal tab gets StandardTabForeground, and an inactive
            // Collaborative Normal tab gets InactiveCollaborativeBrush.
            if (tabModel.TabType != TabType.Normal || tabScope != TabScope.Collaborative)
            {
                return active ? StandardTabForeground : InactiveTabForeground;
            }
            return active ? CollaborativeBrush : InactiveCollaborativeBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
