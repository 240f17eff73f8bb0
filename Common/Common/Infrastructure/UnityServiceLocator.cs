using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Unity;

namespace Dranetia.Phoenix.Common.Infrastructure
{
    /// <summary>
    /// The common service locator over a Unity container.
    /// </summary>
    public class UnityServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocator(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            // A null key resolves the unnamed registration; the base class wraps resolution errors
            // as ActivationException.
            return _container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType);
        }
    }
}
