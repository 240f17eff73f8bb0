/*
 * Chooses the template for tab menu entries: a TabDefinitionModel with an empty TabID gets
 * EmptyLayoutTemplate, and any other TabDefinitionModel gets TabTemplate.
 */
namespace Dranetia.Phoenix.UI.Tab
{
   using System.Windows;
   using System.Windows.Controls;

   public class TabMenuItemTemplateSelector : DataTemplateSelector
   {
      public DataTemplate EmptyLayoutTemplate { get; set; }
      public DataTemplate TabTemplate { get; set; }
      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         if (container is FrameworkElement && item != null && item is TabDefinitionModel)
         {
            if ((item as TabDefinitionModel).TabID == System.Guid.Empty)
            {
               return EmptyLayoutTemplate;
            }
            return TabTemplate;
         }
         // Returns null for any other item, or when the container is not a FrameworkElement.
         return null;
      }
   }
}
