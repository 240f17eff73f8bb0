/*
 * Reuses the TabModeIconConverter mapping, but its constructor replaces the three images with the
 * gray resource variants.
 */
using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabModeGrayIconConverter : TabModeIconConverter
    {
        /// <summary>
        /// The base property initializers still run first, and the assignments below then overwrite
        /// them.
        /// </summary>
        public TabModeGrayIconConverter()
        {
            CollabImage = Application.Current.FindResource("CollabTab16x14B1Image") as ImageSource;
            AlarmSequenceImage = Application.Current.FindResource("Watch14x12B1Image") as ImageSource;
            SequenceImage = Application.Current.FindResource("Sequence16x16B1Image") as ImageSource;
        }
    }
}
