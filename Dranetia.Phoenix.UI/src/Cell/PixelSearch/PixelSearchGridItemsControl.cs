/*
 * Makes every item container a GridTile, so each item renders as one grid tile.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    public class PixelSearchGridItemsControl : ItemsControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridTile();
        }
    }
}
