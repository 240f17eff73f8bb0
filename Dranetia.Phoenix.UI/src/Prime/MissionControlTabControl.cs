/*
 * A tab control with its own default style and an ActiveTabViewModel property that follows the
 * DataContext of the selected tab's content, so other code can read the current tab's view model
 * from the control itself.
 */
using System.Windows;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Prime
{
    public class MissionControlTabControl : DranetiaTabControl
    {
        public static readonly DependencyProperty ActiveTabViewModelProperty =
            DependencyProperty.Register(nameof(ActiveTabViewModel), typeof(CommonViewModelBase),
                typeof(MissionControlTabControl), new FrameworkPropertyMetadata(null));

        static MissionControlTabControl()
        {
            // Makes the framework look up the default style keyed by this type instead of the base
            // tab control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MissionControlTabControl),
                new FrameworkPropertyMetadata(typeof(MissionControlTabControl)));
        }

        public MissionControlTabControl()
        {
            // Binds ActiveTabViewModel to the path SelectedContent.DataContext with this control
            // as source, so each tab switch pushes the new tab's data context into the property
            // without any event handling.
            this.CreateBindingForProperty(ActiveTabViewModelProperty, "SelectedContent.DataContext", this, null);
        }

        public CommonViewModelBase ActiveTabViewModel
        {
            get => (CommonViewModelBase) GetValue(ActiveTabViewModelProperty);
            set => SetValue(ActiveTabViewModelProperty, value);
        }
    }
}
