/*
 * Picks a tooltip template by the content's type: a string gets StringDataTemplate, any other
 * non-null item gets OtherDataTemplate, and a null item falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Core.DataTemplateSelectors
{
    public class ToolTipDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StringDataTemplate { get; set; }
        public DataTemplate OtherDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is string)
                return StringDataTemplate;

            if (item != null)
                return OtherDataTemplate;

            return base.SelectTemplate(item, container);
        }
    }
}
