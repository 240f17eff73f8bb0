using System.Windows;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
   public interface IDropTarget
   {
      /// <summary>
      /// Whether or not the target allows drops.
      /// </summary>
      /// <param name="dragObject"></param>
      /// <returns></returns>
      bool CanDrop(IDataObject dragObject);

      /// <summary>
      /// Called when the object has been dropped.
      /// </summary>
      /// <param name="dragObject"></param>
      /// <returns>Should return true if the drop was successful, or false if it wasn't.</returns>
      bool Drop(IDataObject dragObject);
   }
}
