namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// A popup button whose content is what its popup shows.
    /// </summary>
    public class SimplePopupButton : BasePopupButton
    {
    }
}
