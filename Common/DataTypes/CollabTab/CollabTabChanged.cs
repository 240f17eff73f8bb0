using System;
using System.Windows;

namespace Dranetia.Phoenix.DataTypes.CollabTab
{
    /// <summary>
    /// The attached routed event that a collaboration tab's view raises when a user changed something in it.
    /// </summary>
    public static class CollabTabChanged
    {
        public static readonly RoutedEvent CollabTabChangedEvent = EventManager.RegisterRoutedEvent(
            "CollabTabChanged", RoutingStrategy.Bubble, typeof(EventHandler<CollabTabChangedArgs>), typeof(CollabTabChanged));

        public static void AddCollabTabChangedHandler(DependencyObject d, EventHandler<CollabTabChangedArgs> handler)
        {
            (d as UIElement)?.AddHandler(CollabTabChangedEvent, handler);
        }

        public static void RemoveCollabTabChangedHandler(DependencyObject d, EventHandler<CollabTabChangedArgs> handler)
        {
            (d as UIElement)?.RemoveHandler(CollabTabChangedEvent, handler);
        }
    }
}
