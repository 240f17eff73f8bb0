/*
 * Code-behind for the clip details user control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    public partial class ClipDetailsView : UserControl
    {
        public ClipDetailsView()
        {
            this.InitializeComponent();
        }
    }
}
