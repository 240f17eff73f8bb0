using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T in the visual tree, not counting the element itself, or null.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            var parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// The nearest ancestor of type T (the same as FindParent), or null.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            return element.FindParent<T>();
        }

        /// <summary>
        /// Takes the child out of the parent, whatever kind of container the parent is (panel, decorator such as a
        /// border, content control or presenter, items control).
        /// </summary>
        public static void RemoveChild(this DependencyObject parent, UIElement child)
        {
            switch (parent)
            {
                case Panel panel:
                    panel.Children.Remove(child);
                    break;
                case Decorator decorator:
                    if (decorator.Child == child)
                    {
                        decorator.Child = null;
                    }
                    break;
                case ContentPresenter presenter:
                    if (presenter.Content == child)
                    {
                        presenter.Content = null;
                    }
                    break;
                case ContentControl contentControl:
                    if (contentControl.Content == child)
                    {
                        contentControl.Content = null;
                    }
                    break;
                case ItemsControl itemsControl:
                    itemsControl.Items.Remove(child);
                    break;
            }
        }

        /// <summary>
        /// Puts the child into the parent, whatever kind of container the parent is (panel, decorator
        /// such as a border, content control or presenter, items control).
        /// </summary>
        public static void AddChild(this FrameworkElement parent, UIElement child)
        {
            switch (parent)
            {
                case Panel panel:
                    panel.Children.Add(child);
                    break;
                case Decorator decorator:
                    decorator.Child = child;
                    break;
                case ContentPresenter presenter:
                    presenter.Content = child;
                    break;
                case ContentControl contentControl:
                    contentControl.Content = child;
                    break;
                case ItemsControl itemsControl:
                    itemsControl.Items.Add(child);
                    break;
            }
        }

        /// <summary>
        /// Walks up the visual tree from the element (itself included) to the first element that
        /// matches; stops with null at an element for which stopAt holds.
        /// </summary>
        public static DependencyObject FindAncestor(this DependencyObject element, System.Func<DependencyObject, bool> stopAt,
            System.Func<DependencyObject, bool> match)
        {
            return element.FindAncestor<DependencyObject>(stopAt, match);
        }

        public static T FindAncestor<T>(this DependencyObject element, System.Func<DependencyObject, bool> stopAt,
            System.Func<DependencyObject, bool> match) where T : DependencyObject
        {
            while (element != null && !stopAt(element))
            {
                if (element is T found && match(element))
                {
                    return found;
                }
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>
        /// The first descendant of type T with the given name (any name when null), depth first.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : FrameworkElement
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T typed && (childName == null || typed.Name == childName))
                {
                    return typed;
                }
                var found = child.FindChild<T>(childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
