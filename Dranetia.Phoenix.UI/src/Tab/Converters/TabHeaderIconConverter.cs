/*
 * Maps a tab mode model to the large header image for that mode. The images are public settable
 * properties, resolved when each converter instance is created, so XAML can replace any of them.
 * Values that are not a TabModeModel leave the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabHeaderIconConverter : IValueConverter
    {
        #region Properties

        /// <summary>
        /// FindResource throws when a key is missing, so a missing image key makes the converter
        /// itself fail to be created.
        /// </summary>
        public ImageSource CollabTabIcon { get; set; } = Application.Current.FindResource("TabModeCollabTab28x28Mode3AImage") as ImageSource;
        public ImageSource AlarmSequenceIcon { get; set; } = Application.Current.FindResource("TabModeWatch28x28C1Image") as ImageSource;
        public ImageSource LiveSequenceIcon { get; set; } = Application.Current.FindResource("TabModeSequence28x28StatusAImage") as ImageSource;
        public ImageSource NormalTabIcon { get; set; } = Application.Current.FindResource("TabModeNormal28x28D3Image") as ImageSource;
        public ImageSource TrafficXpertIcon { get; set; } = Application.Current.FindResource("LogoTrafficxpertType106x24AImage") as ImageSource;

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a TabModeModel, including null, keeps the existing image through
            // Binding.DoNothing.
            if (value is TabModeModel tabModeModel)
            {
                // The type tests run top to bottom and the first match wins, so if one mode class
                // derives from another, the base-class test must stay below the derived one.
                if (tabModeModel is CollabTabModeModel)
                {
                    return CollabTabIcon;
                }
                else if (tabModeModel is AlarmSequenceTabModeModel)
                {
                    return AlarmSequenceIcon;
                }
                else if (tabModeModel is SequenceTabModeModel)
                {
                    return LiveSequenceIcon;
                }
                else if (tabModeModel is NormalTabModeModel)
                {
                    return NormalTabIcon;
                }
                else if (tabModeModel is TrafficXpertTabModeModel)
                {
                    return TrafficXpertIcon;
                }
                else
                {
                    // A TabModeModel of a type not listed here clears the image.
                    return null;
                }
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
