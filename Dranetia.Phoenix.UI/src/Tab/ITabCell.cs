/*
 * A cell identified by an integer id, together with its tab view model.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab
{
    public interface ITabCell
    {
        TabViewModelBase TabViewModel { get; }

        int Id { get; }
    }
}
