using GalaSoft.MvvmLight.Messaging;

using System.Windows;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// A message that notifies other valid drop targets for the drag source a drag started
    /// so they can change appearance to show the user they are a valid drop target during
    /// the drag operation.
    /// An IsDropTargetViewModelMessage will be sent from valid drop target view models when they
    /// receive this message.
    /// </summary>
    public class NotifyDropTargetsMessage : MessageBase
    {
        public UIElement DragSource { get; }
        public IDataObject DragData { get; }

        /// <summary>
        /// Chains to the parameterless constructor before setting the drag details.
        /// </summary>
        public NotifyDropTargetsMessage(UIElement dragSource, IDataObject dragData)
            : this()
        {
            DragSource = dragSource;
            DragData = dragData;
        }

        /// <summary>
        /// Leaves DragSource and DragData null.
        /// </summary>
        public NotifyDropTargetsMessage( )
        {
        }
    }
}
