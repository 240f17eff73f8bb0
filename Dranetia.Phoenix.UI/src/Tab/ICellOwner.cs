/*
 * Holds two small contracts. One records cell swap requests and runs them for a cell, and the
 * other exposes an object used as a messenger token.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Tab
{
    public interface ICellSwapManager
    {
        void RegisterSwapRequest(SwapCellRequest request);
        void RunSwapRequest(CellViewModelBase cell);
    }

    public interface IMessengerToken
    {
        object MessengerToken { get; }
    }
}
