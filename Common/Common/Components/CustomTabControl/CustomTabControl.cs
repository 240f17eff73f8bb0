using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Components.CustomTabControl
{
    /// <summary>
    /// A tab control over view models: a derived control may refuse or defer a change of tab
    /// (<see cref="SelectedTabItemChanging"/>), and each change of the selected tab raises the routed
    /// <see cref="SelectedTabChangedEvent"/> with the newly selected view model as its source.
    /// </summary>
    public class CustomTabControl : TabControl, ICustomTabControl
    {
        public static readonly RoutedEvent SelectedTabChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedTabChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomTabControl));

        public event RoutedEventHandler SelectedTabChanged
        {
            add { AddHandler(SelectedTabChangedEvent, value); }
            remove { RemoveHandler(SelectedTabChangedEvent, value); }
        }

        /// <summary>
        /// The header of the selected tab; setting it selects that header's view model, unless
        /// <see cref="SelectedTabItemChanging"/> refuses.
        /// </summary>
        public ICustomTabItem SelectedTabItem
        {
            get { return SelectedItem == null ? null : ItemContainerGenerator.ContainerFromItem(SelectedItem) as ICustomTabItem; }
            set
            {
                if (SelectedTabItemChanging(value))
                {
                    SelectedItem = value?.DataContext;
                }
            }
        }

        public ICustomTabItem HitTestTabItem(Point position)
        {
            DependencyObject element = VisualTreeHelper.HitTest(this, position)?.VisualHit;
            while (element != null && !(element is ICustomTabItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element as ICustomTabItem;
        }

        /// <summary>
        /// Called before the selected tab changes to newValue; returning false keeps the current tab.
        /// </summary>
        protected virtual bool SelectedTabItemChanging(ICustomTabItem newValue)
        {
            return true;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CustomTabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CustomTabItem;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            RaiseEvent(new RoutedEventArgs(SelectedTabChangedEvent, SelectedItem ?? this));
        }
    }
}
