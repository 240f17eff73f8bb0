/*
 * Provides an items control for timeline clips, and a template selector that gives video cell view
 * models Template and every other item, null included, EmptyTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineClipsItemsControl : ItemsControl
    {
        public TimelineClipsItemsControl() { }
    }

    public class TimelineCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is Dranetia.Phoenix.UI.Cell.VideoCellViewModelBase)
            {
                return Template;
            }
            else
            {
                return EmptyTemplate;
            }
        }
    }
}
