/*
 * Maps a tab mode model to a small mode image: collaborative, alarm sequence or sequence. Other
 * modes get no image. The images are public settable properties resolved per instance, so a
 * subclass or XAML can swap them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.UI.Tab.TabMode;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabModeIconConverter : IValueConverter
    {
        #region Properties

        /// <summary>
        /// FindResource throws on a missing key, so the converter cannot be created without these
        /// resources.
        /// </summary>
        public ImageSource CollabImage { get; set; } = Application.Current.FindResource("Collabtab12x12Mode3AImage") as ImageSource;
        public ImageSource AlarmSequenceImage { get; set; } = Application.Current.FindResource("Watch14x12AlertC1Image") as ImageSource;
        public ImageSource SequenceImage { get; set; } = Application.Current.FindResource("Sequence12x12ActstatAImage") as ImageSource;

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-TabModeModel input, including null, leaves the target unchanged.
            if (value is TabModeModel tabModeModel)
            {
                // The first matching type test wins. AlarmSequenceTabModeModel is tested before
                // SequenceTabModeModel.
                if (tabModeModel is CollabTabModeModel)
                {
                    return CollabImage;
                }
                else if (tabModeModel is AlarmSequenceTabModeModel)
                {
                    return AlarmSequenceImage;
                }
                else if (tabModeModel is SequenceTabModeModel)
                {
                    return SequenceImage;
                }
                else
                {
                    // Other mode types, such as Normal, clear the image.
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
