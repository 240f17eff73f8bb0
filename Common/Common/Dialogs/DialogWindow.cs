using Dranetia.Phoenix.Common.Components;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A dialog of the client: a themed window shown over the client's windows.
    /// </summary>
    public class DialogWindow : ThemedWindow
    {
    }
}
