// Stand-in for Microsoft.Xaml.Behaviors.Wpf: the behaviours of one element; attaches each one to it.
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private DependencyObject _associatedObject;

        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged) this).CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// The library throws for a second element and offers Detach; this stub does neither.
        /// </summary>
        internal void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            foreach (var behavior in this)
            {
                behavior.Attach(dependencyObject);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_associatedObject == null)
            {
                return;
            }
            foreach (var behavior in e.OldItems?.Cast<Behavior>() ?? Enumerable.Empty<Behavior>())
            {
                behavior.Detach();
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                return;
            }
            foreach (var behavior in e.NewItems?.Cast<Behavior>() ?? Enumerable.Empty<Behavior>())
            {
                behavior.Attach(_associatedObject);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }
}
