namespace Dranetia.Phoenix.Common.Components.CustomTabControl
{
    /// <summary>
    /// A tab header of a CustomTabControl; its DataContext is the tab's view model.
    /// </summary>
    public interface ICustomTabItem
    {
        object DataContext { get; }

        object Content { get; }

        double ActualWidth { get; }
    }
}
