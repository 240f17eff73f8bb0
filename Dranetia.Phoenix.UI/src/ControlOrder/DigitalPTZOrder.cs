/*
 * Control order that restores a stored PTZ state and status onto one video cell of a tab. It
 * returns the cell's restore task, or a false result when the cell has no CellInfo.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class DigitalPTZOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly ISerPtzState _ptzState;
        private readonly int _ptzStatus;

        public DigitalPTZOrder(int cellIndex, ISerPtzState ptzState, int ptzStatus)
        {
            _cellIndex = cellIndex;
            _ptzState = ptzState;
            _ptzStatus = ptzStatus;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Only video cells qualify. A non-video cell at this index raises
            // CellNotFoundException, just as a missing index does.
            var cell = GetViewModelByIndex<VideoCellViewModelBase>(_cellIndex, tabViewModel);

            if (cell?.CellInfo != null)
            {
                // RestorePtzState takes the status first and the state second, the reverse of this
                // constructor's parameter order.
                return cell.RestorePtzState(_ptzStatus, _ptzState);
            }

            return Task.FromResult(false);
        }

        public override string ToString()
        {
            return $"{nameof(DigitalPTZOrder)} - Cell: {_cellIndex}, IPTZ: {_ptzState}.";
        }
    }
}
