/*
 * Picks the timeline clip template by data type: AudioClipModel items get AudioTemplate, and every
 * other item, null included, gets VideoTemplate.
 */
using System.Windows;
using System.Windows.Controls;

using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineClipTemplateSelector : DataTemplateSelector
    {
        public DataTemplate VideoTemplate { get; set; }
        public DataTemplate AudioTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AudioClipModel)
            {
                return AudioTemplate;
            }
            return VideoTemplate;
        }
    }
}
