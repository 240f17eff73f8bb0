/*
 * Timeline view model that declares no members of its own beyond its SeViewModelBase base.
 */
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    public class InvestigationTimelineViewModel : SeViewModelBase
    {
        public InvestigationTimelineViewModel()
        {
        }
    }
}
