using System;
using Dranetia.Phoenix.UI.View;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Finds a view model's view by the naming convention of the views (XViewModel is shown by XView, in the same
    /// namespace) and gives it the view model resolved with the context.
    /// </summary>
    public class ViewManager : IViewManager
    {
        public ISeViewBase Locate<TViewModel>(ViewModelContext viewModelContext)
            where TViewModel : SeViewModelBase
        {
            var viewModelType = typeof(TViewModel);
            var viewTypeName = viewModelType.FullName.EndsWith("ViewModel")
                ? viewModelType.FullName.Substring(0, viewModelType.FullName.Length - "Model".Length)
                : viewModelType.FullName + "View";
            var viewType = viewModelType.Assembly.GetType(viewTypeName);
            if (viewType == null || !typeof(ISeViewBase).IsAssignableFrom(viewType))
            {
                throw new InvalidOperationException($"No view {viewTypeName} for {viewModelType.Name}.");
            }

            var view = (ISeViewBase)Activator.CreateInstance(viewType);
            view.DataContext = ViewModelLocator.LocateViewModel<TViewModel>(viewModelContext);
            return view;
        }
    }
}
