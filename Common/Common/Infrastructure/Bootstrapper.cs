using CommonServiceLocator;
using Unity;

namespace Dranetia.Phoenix.Common.Infrastructure
{
    /// <summary>
    /// Starts a program's container: makes it the service locator and registers the program's modules in order.
    /// </summary>
    public class Bootstrapper : IBootstrapper
    {
        private readonly IUnityContainer _container;

        public Bootstrapper(IUnityContainer container)
        {
            _container = container;
            var locator = new UnityServiceLocator(container);
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        public IBootstrapper RegisterModule<T>() where T : IModule, new()
        {
            new T().RegisterTypes(_container);
            return this;
        }
    }
}
