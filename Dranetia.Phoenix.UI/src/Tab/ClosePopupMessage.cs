namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Asks the popups opened under a messenger token (a tab header's menus) to close.
    /// </summary>
    public class ClosePopupMessage
    {
    }
}
