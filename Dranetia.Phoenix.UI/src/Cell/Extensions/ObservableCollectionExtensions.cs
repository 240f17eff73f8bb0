using System.Collections.ObjectModel;
using System.Linq;

namespace Dranetia.Phoenix.UI.Cell.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static CellViewModelBase GetCellByIndex(this ReadOnlyObservableCollection<CellViewModelBase> collection, int index)
        {
            CellViewModelBase result = null;

            if (collection == null)
            {
                return result;
            }

            // Matches on the cell's defined index rather than its position in the collection; the
            // first match wins, and null is returned when none matches.
            result = collection.FirstOrDefault(cvm => cvm.CellDefinition.Index == index);

            return result;
        }
    }
}
