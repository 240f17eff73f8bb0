using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Playback
{
    /// <summary>
    /// The bar of a playback toolbar that holds the "jump to time" controls.
    /// </summary>
    public class TimeJumpBar : ContentControl
    {
    }
}
