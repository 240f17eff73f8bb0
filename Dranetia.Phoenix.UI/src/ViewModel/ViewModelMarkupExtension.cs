/*
 * Resolves, through ViewModelLocator, a view model for the XAML element it is applied to. The name
 * comes from ViewModelFullName when set, otherwise from the element's own type name; it returns
 * null unless the target is a FrameworkElement.
 */
using System.Windows;
using System.Windows.Markup;

namespace Dranetia.Phoenix.UI.ViewModel
{
    public class ViewModelMarkupExtension : MarkupExtension
    {
        public string ViewModelFullName { get; set; }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            var target = serviceProvider as IProvideValueTarget;

            if (target == null)
            {
                return null;
            }

            var control = target.TargetObject as FrameworkElement;

            if (control == null)
            {
                return null;
            }

            object model;
            if (string.IsNullOrEmpty(ViewModelFullName))
            {
                var controlName = control.GetType().FullName;

                // Example: a control type ending in "ProductView" is looked up as
                // "ProductViewModel", while "ProductPanel" gets "ViewModel" appended and becomes
                // "ProductPanelViewModel".
                if (controlName.EndsWith("View"))
                {
                    model = ViewModelLocator.LocateViewModel(controlName + "Model");
                }
                else
                {
                    model = ViewModelLocator.LocateViewModel(controlName + "ViewModel");
                }
            }
            else
            {
                model = ViewModelLocator.LocateViewModel(ViewModelFullName);
            }

            return model;
        }
    }
}
