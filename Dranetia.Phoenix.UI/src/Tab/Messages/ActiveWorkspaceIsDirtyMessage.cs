using Dranetia.Phoenix.UI.Cell;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that the active video workspace has now become dirty
    /// </summary>
    public class ActiveWorkspaceIsDirtyMessage : MessageBase
    {
    }
}
