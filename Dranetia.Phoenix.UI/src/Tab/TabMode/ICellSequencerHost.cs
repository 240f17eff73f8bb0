/*
 * The host side of sequencing. It holds the playing state, the last data source streamed, the data
 * sources to sequence and the cell count, and it loads or closes cells by index or by data source.
 * GetNextEmptyCellIndex and IsDataSourceStreaming both return nullable ints.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public interface ICellSequencerHost
    {
        bool IsPlaying { get; set; }

        DataSourceModel LastDataSourceStreamed { get; set; }

        IReadOnlyList<DataSourceModel> DataSourcesToSequence { get; }

        int CellCount { get; }

        void OnSequenceStarting();

        Task CloseCell(DataSourceModel dataSource);

        /// <summary>
        /// Returns a bool result, and by default it does not select the loaded cell.
        /// </summary>
        Task<bool> LoadCellAsync(int layoutCellIndex, DataSourceModel dataSource, bool selectCell = false);

        ICellSequencer CellSequencer { get; }
        int? GetNextEmptyCellIndex(int startIndex);
        int? IsDataSourceStreaming(DataSourceModel dataSource);
        SequenceTabModeModel SequenceTabMode { get; }
        string GetDataSourceIdByCellIndex(int cellIndex);
        Task CloseCell(int cellIndex);
        void RemoveDataSourceFromSequence(DataSourceModel dataSource);
    }
}
