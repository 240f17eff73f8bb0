// Stand-in for Microsoft.Xaml.Behaviors.Wpf: an object that can be attached to a DependencyObject.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
