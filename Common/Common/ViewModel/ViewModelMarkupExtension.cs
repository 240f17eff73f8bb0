using System;
using System.Windows.Markup;
using System.Xaml;
using Unity;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// Gives a view its view model: the type named like the view's root with "ViewModel" added, resolved from the
    /// program's container.
    /// </summary>
    public abstract class ViewModelMarkupExtension : MarkupExtension
    {
        public abstract IUnityContainer Container { get; }

        /// <summary>
        /// The view model type for the name of the view's type followed by "ViewModel".
        /// </summary>
        protected abstract Type GetTypeByName(string viewModelName);

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var rootProvider = serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
            object root = rootProvider?.RootObject;
            if (root == null)
            {
                return null;
            }
            Type viewModelType = GetTypeByName(root.GetType().FullName + "ViewModel");
            return viewModelType == null ? null : Container?.Resolve(viewModelType);
        }
    }
}
