using System.Windows;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
   public interface IDragDropManager
   {
      /** This will be used to check whether a drop operation is occurring 
       * within the same window, which would mean the drop operation should
       * fail since we don't allow that behavior. */
      UIElement CurrentDragSource { get; }

      /// <summary>
      /// The view is the element that received the drop.
      /// </summary>
      void HandleDrop(FrameworkElement view, DragEventArgs e);

      void HandleDragEnter(FrameworkElement view, DragEventArgs e);
   }
}
