using CommonServiceLocator;
using Unity;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Gets the IOC container.
        /// </summary>
        public static IUnityContainer Container
        {
            get
            {
                // Resolved on every access from the global service locator, which must already be
                // set before any binding uses it.
                return ServiceLocator.Current.GetInstance<IUnityContainer>();
            }
        }
    }
}
