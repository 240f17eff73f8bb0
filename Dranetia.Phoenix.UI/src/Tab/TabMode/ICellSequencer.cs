/*
 * Moves a sequence of data sources through the cells of a host. It starts and pauses, and it
 * reacts when data sources are added, removed or already present and when cell counts or positions
 * change. It steps backward or forward a given number of steps. It is disposable and holds its
 * host and tab mode as settable properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public interface ICellSequencer : IDisposable
    {
        ICellSequencerHost Host { get; set; }

        Task StartSequence();

        void PauseSequence();

        void OnDataSourceAddedToSequence(DataSourceModel datasource);

        Task OnDataSourceRemovedFromSequence(DataSourceModel datasource, bool closeHostCell = true, bool checkCounts = false, int? removalIndex = null);

        IList<DataSourceModel> ActiveDataSources { get; }

        SequenceTabModeModel TabMode { get; set; }

        void OnCellCountChanged();

        void OnDataSourceAlreadyExistsInSequence(DataSourceModel dataSource);

        void OnCellPositionsChanged(List<UI.Cell.CellViewModelBase> newPositions);

        Task Previous(int steps);
        Task Next(int steps);
    }
}
