using CommonServiceLocator;
using Unity;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// Static access to the program's container for code that the container does not build (views,
    /// converters, template selectors). Unless set, Container is the one the bootstrapper made the
    /// service locator.
    /// </summary>
    public class CommonViewModelLocator
    {
        private static IUnityContainer _container;

        public static IUnityContainer Container
        {
            get
            {
                if (_container == null && ServiceLocator.IsLocationProviderSet)
                {
                    _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
                }
                return _container;
            }
            set { _container = value; }
        }

        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// The registered T, or null when it is not registered (or there is no container yet).
        /// </summary>
        public static T TryResolve<T>() where T : class
        {
            var container = Container;
            return container != null && container.IsRegistered<T>() ? container.Resolve<T>() : null;
        }
    }
}
