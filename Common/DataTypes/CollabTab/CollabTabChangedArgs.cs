using System.Windows;

namespace Dranetia.Phoenix.DataTypes.CollabTab
{
    /// <summary>
    /// Arguments of <see cref="CollabTabChanged.CollabTabChangedEvent"/>: who originated the change.
    /// </summary>
    public class CollabTabChangedArgs : RoutedEventArgs
    {
        public CollabTabChangedArgs(RoutedEvent routedEvent, object source, string changeOriginator)
            : base(routedEvent, source)
        {
            ChangeOriginator = changeOriginator;
        }

        public string ChangeOriginator { get; }
    }
}
