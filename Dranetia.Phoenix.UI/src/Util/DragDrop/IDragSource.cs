using System;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
   /// <summary>
   /// Supports UI drag start and completion
   /// </summary>
   public interface IDragSource
   {
      /// <summary>
      /// Whether or not the source object is allowed to initiate a CNR76 drag-drop operation
      /// </summary>
      /// <returns></returns>
      bool CanStartDrag(FrameworkElement source);

      /// <summary>
      /// Retrieves object being dragged.
      /// </summary>
      /// <returns></returns>
      object GetDragObject(FrameworkElement source);

      /// <summary>
      /// Specifies the type of drag object that is being drug as an IDataObject
      /// </summary>
      /// <returns></returns>
      Type GetDragObjectType();

      /// <summary>
      /// Notifies when drag is completed.
      /// </summary>
      /// <param name="result"></param>
      /// <param name="dragObject"></param>
      /// <param name="newDropWindowCoords">The new window coordinates where the object was dropped, this does not account for moved windows</param>
      void DragCompleted(DragDropEffects result, IDataObject dragObject, System.Windows.Rect newDropWindowCoords);
   }
}
