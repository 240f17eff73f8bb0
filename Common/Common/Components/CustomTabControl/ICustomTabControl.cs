using System.Windows;

namespace Dranetia.Phoenix.Common.Components.CustomTabControl
{
    /// <summary>
    /// A tab control whose tabs can be found under a point, and that tells when another tab was selected.
    /// </summary>
    public interface ICustomTabControl : IInputElement
    {
        int SelectedIndex { get; }

        event RoutedEventHandler SelectedTabChanged;

        /// <summary>
        /// The tab header under the position (relative to the control), or null.
        /// </summary>
        ICustomTabItem HitTestTabItem(Point position);

        Point TranslatePoint(Point point, UIElement relativeTo);
    }
}
