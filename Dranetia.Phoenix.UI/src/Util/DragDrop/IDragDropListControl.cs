using GongSolutions.Wpf.DragDrop;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
   /// <summary>
   /// Directs the drag drop manager to custom list control implementations
   /// </summary>
   public interface IDragDropListControl
   {
      /// <summary>
      /// Runs before the drop is applied, so the control can change or cancel it through bda.
      /// </summary>
      void OnBeforeDrop(IDropInfo dropInfo, BeforeDropArgs bda);

      void OnDropOccurred(IDropInfo dropInfo);
   }
}
