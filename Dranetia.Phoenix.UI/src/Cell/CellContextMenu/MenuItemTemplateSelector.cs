/*
 * Chooses the WPF data template for each context-menu entry by the runtime type of its view model,
 * falling back to MenuItemTemplate for any other type. The five templates are assigned through the
 * properties before selection.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class MenuItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate MenuItemTemplate { get; set; }
        public DataTemplate PresetMenuItemTemplate { get; set; }
        public DataTemplate PixelSearchMenuItemTemplate { get; set; }
        public DataTemplate NoneMenuItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            // The container must be a MenuItem or sit inside one in the visual tree; otherwise a
            // generic Exception is thrown before any template is chosen.
            if ((container as MenuItem ?? container.FindVisualParent<MenuItem>()) == null)
                throw new System.Exception("Unknown MenuItem type");

            // Checks run in this order and the first match wins, so a model deriving from one of
            // these types gets the earlier template.
            if (item is SeparatorMenuItemModel)
            {
                return SeparatorTemplate;
            }

            if (item is PresetMenuItemModel)
            {
                return PresetMenuItemTemplate;
            }

            if (item is PixelSearchMenuItemModel)
            {
                return PixelSearchMenuItemTemplate;
            }

            if (item is NoneMenuItemModel)
            {
                return NoneMenuItemTemplate;
            }

            return MenuItemTemplate;
        }
    }
}
