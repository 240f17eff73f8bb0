/*
 * Maps a TabScope to a small scope icon. The converter parameter can suppress the icon for other
 * users' tabs. The icons come from the application resource indexer and can be replaced through
 * their public setters.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabScopeIconConverter : IValueConverter
    {
        /// <summary>
        /// The resource indexer returns null for a missing key, so a missing resource gives a null
        /// icon rather than an exception.
        /// </summary>
        public ImageSource GlobalIcon { get; set; } = System.Windows.Application.Current.Resources["Public12x12StatusAImage"] as ImageSource;
        public ImageSource OtherUserIcon { get; set; } = System.Windows.Application.Current.Resources["ExternalUser12x12Mode3AImage"] as ImageSource;
        public ImageSource CollaborativeIcon { get; set; } = System.Windows.Application.Current.Resources["Collabtab12x12Mode3AImage"] as ImageSource;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the mode converters, non-TabScope input clears the icon instead of leaving it
            // unchanged.
            if (!(value is TabScope))
            {
                return null;
            }

            TabScope scope = (TabScope)value;
            // The icon is shown by default. Only a real boolean parameter overrides this; a
            // parameter written in XAML as the text False is a string, so the default still
            // applies.
            bool showOtherUserIcon = true;
            if (parameter is bool)
            {
                showOtherUserIcon = (bool)parameter;
            }

            switch (scope)
            {
                // Example: OtherUser with parameter false returns null, and with no parameter it
                // returns OtherUserIcon.
                case TabScope.OtherUser:
                    if (!showOtherUserIcon)
                    {
                        return null;
                    }
                    return OtherUserIcon;
                case TabScope.Global:
                    return GlobalIcon;
                case TabScope.Collaborative:
                    return CollaborativeIcon;
                // Scopes not listed here get no icon.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
