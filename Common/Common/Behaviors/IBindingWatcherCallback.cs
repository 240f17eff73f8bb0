using System.Windows;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// A view whose BindingWatcherBehavior instances report their watched values' changes to it.
    /// </summary>
    public interface IBindingWatcherCallback
    {
        void BindingToWatchChanged(object sender, DependencyPropertyChangedEventArgs e);
    }
}
