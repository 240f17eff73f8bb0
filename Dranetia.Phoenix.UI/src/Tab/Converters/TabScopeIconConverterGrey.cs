/*
 * Grey variant of the tab scope icon converter. Its constructor swaps the global, other-user and
 * collaborative icons for ImageSource resources looked up by key in the application resources.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabScopeIconConverterGrey : TabScopeIconConverter
    {
        public TabScopeIconConverterGrey()
        {
            //grey
            GlobalIcon = Application.Current.Resources["GlobalIconGreyImage"] as System.Windows.Media.ImageSource;
            OtherUserIcon = Application.Current.Resources["UserIcon16GreyImage"] as System.Windows.Media.ImageSource;
            CollaborativeIcon = Application.Current.Resources["CollabTab16x14B1Image"] as System.Windows.Media.ImageSource;
        }
    }
}
