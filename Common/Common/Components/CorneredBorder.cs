using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// The border of a video cell, with rounded corners.
    /// </summary>
    public class CorneredBorder : Border
    {
        public CorneredBorder()
        {
            CornerRadius = new CornerRadius(2);
        }
    }
}
