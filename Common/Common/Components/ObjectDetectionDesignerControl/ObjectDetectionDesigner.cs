using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.ObjectDetectionDesignerControl
{
    /// <summary>
    /// Draws the zones and counting lines of an analytic over a video, each item an
    /// ObjectDetectionItemModel; items are placed on a canvas in the designer's coordinates.
    /// </summary>
    public class ObjectDetectionDesigner : ItemsControl
    {
        public ObjectDetectionDesigner()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas)));
        }
    }
}
