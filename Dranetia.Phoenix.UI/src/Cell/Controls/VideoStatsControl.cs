using Dranetia.Phoenix.Common;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Cell.Controls
{
    /// <summary>
    /// A Control for displaying the stats of the video
    /// </summary>
    public class VideoStatsControl : ContentControl
    {
        /// <summary>
        /// Lets the control pick up its own theme style keyed by its type, so the stats template
        /// applies instead of the ContentControl one.
        /// </summary>
        static VideoStatsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(VideoStatsControl),
                new FrameworkPropertyMetadata(typeof(VideoStatsControl))
                );
        }
    }
}
