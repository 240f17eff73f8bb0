// Stand-in for Microsoft.Xaml.Behaviors.Wpf: an action that a trigger invokes.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        protected DependencyObject AssociatedObject => _associatedObject;

        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        protected abstract void Invoke(object parameter);

        /// <summary>
        /// Unlike the library, re-attaching elsewhere never throws here.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
        }

        public void Detach()
        {
            _associatedObject = null;
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable) Activator.CreateInstance(GetType());
        }
    }
}
