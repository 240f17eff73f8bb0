namespace Dranetia.Phoenix.Common.Components.CustomTabControl
{
    /// <summary>
    /// The view model of a tab shown in a CustomTabControl.
    /// </summary>
    public interface ICustomTabControlViewModel
    {
    }
}
