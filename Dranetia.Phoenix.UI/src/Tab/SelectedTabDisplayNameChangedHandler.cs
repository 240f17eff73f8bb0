/*
 * A parameterless delegate signalling that the selected tab's display name changed.
 */
namespace Dranetia.Phoenix.UI.Tab
{
    public delegate void SelectedTabDisplayNameChangedHandler();
}
