/*
 * Chooses a cell template by the item's view model type. Video, plugin and overlay plugin cells
 * each get their own template; anything else, including a null item, another cell type or a
 * container that is not a FrameworkElement, gets EmptyTemplate.
 */
namespace Dranetia.Phoenix.UI.Tab
{
  using System.Windows;
  using System.Windows.Controls;
  
  using Cell;

  public class TabCellDataTemplateSelector : DataTemplateSelector
  {
    public DataTemplate EmptyTemplate { get; set; }

    public DataTemplate VideoTemplate { get; set; }

    public DataTemplate PluginTemplate { get; set; }

    public DataTemplate OverlayPluginTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (container is FrameworkElement && item != null && item is CellViewModelBase)
      {
        if(item is VideoCellViewModel)
        {
          return this.VideoTemplate;
        }
        else if(item is PluginCellViewModel)
        {
          return this.PluginTemplate;
        }
        else if (item is OverlayPluginCellViewModel)
        {
          return this.OverlayPluginTemplate;
        }
      }

      return this.EmptyTemplate;
    }
  }
}
