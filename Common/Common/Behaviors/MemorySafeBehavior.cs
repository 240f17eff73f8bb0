using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// Behaviour that hooks its element only while the element is loaded, so that an unloaded element
    /// is not kept alive by the behaviour's handlers. Each load runs OnSetup then Initialize; each
    /// unload (and detaching) runs OnCleanup.
    /// </summary>
    public abstract class MemorySafeBehavior<T> : Behavior<T> where T : FrameworkElement
    {
        private bool _isSetup;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
            if (AssociatedObject.IsLoaded)
            {
                Setup();
            }
        }

        protected override void OnDetaching()
        {
            Cleanup();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            base.OnDetaching();
        }

        /// <summary>Hooks the element's events.</summary>
        protected abstract void OnSetup();

        /// <summary>Runs after OnSetup: the first work on the loaded element.</summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>Unhooks what OnSetup hooked.</summary>
        protected abstract void OnCleanup();

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            Setup();
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            Cleanup();
        }

        private void Setup()
        {
            if (_isSetup)
            {
                return;
            }
            _isSetup = true;
            OnSetup();
            Initialize();
        }

        private void Cleanup()
        {
            if (!_isSetup)
            {
                return;
            }
            _isSetup = false;
            OnCleanup();
        }
    }
}
