/*
 * Empty view model that gives the close-plugins icon a SeViewModelBase data context.
 */
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.ClosePlugins
{
    public class ClosePluginsIconViewModel : SeViewModelBase
    {
    }
}
