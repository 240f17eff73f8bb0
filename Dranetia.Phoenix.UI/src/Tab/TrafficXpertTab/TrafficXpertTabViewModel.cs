/*
 * The typed accessor casts the base tab mode view model. The class raises a change notification
 * for that accessor each time the base reports a new mode view model, so bindings to it refresh.
 */
using Dranetia.Phoenix.UI.Tab.CellLayoutTab;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab
{
    public class TrafficXpertTabViewModel : TabViewModel
    {
        public TrafficXpertTabViewModel(ViewModelContext viewModelContext, CellLayoutTabEnvironment tabEnvironment, TabDefinitionModel tabDefinition)
            : base(viewModelContext, tabEnvironment, tabDefinition)
        {
        }

        public TrafficXpertTabModeViewModel TrafficXpertTabModeViewModel => TabModeViewModel as TrafficXpertTabModeViewModel;

        protected override void OnTabModeViewModelChanged()
        {
            base.OnTabModeViewModelChanged();

            NotifyPropertyChanged(nameof(TrafficXpertTabModeViewModel));
        }
    }
}
