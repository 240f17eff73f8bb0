using System;
using System.Collections.Concurrent;
using System.Linq;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Replaces the legacy <c>Hashtable historyOfSequenceCell</c> with a thread-safe,
    /// typed structure that supports concurrent dispatch from <c>ListenerForDataSource=True</c>
    /// sequences and timers, while preserving "Up"/"Down"/"nextCameraFirst" history navigation semantics.
    /// 
    /// <para>
    /// Each cell maintains:
    /// <list type="bullet">
    /// <item><description><b>current</b>: the dataSource currently showing in the cell.</description></item>
    /// <item><description><b>history</b>: previously-shown dataSources (bounded), used when the cell receives a "go back" trigger.</description></item>
    /// </list>
    /// Disposal releases held references.
    /// </para>
    /// </summary>
    public class SequenceHistory : IDisposable
    {
        /// <summary>
        /// Caps the entries kept per cell; the fixed-size stack handles what happens past this
        /// limit.
        /// </summary>
        private const int MAX_HISTORY_PER_CELL = 50;

        /// <summary>Current dataSource index per cellIndex.</summary>
        private readonly ConcurrentDictionary<int, int> _currentByCell = new ConcurrentDictionary<int, int>();

        /// <summary>Bounded history stack per cellIndex (newest on top). Excludes current.</summary>
        private readonly ConcurrentDictionary<int, ConcurrentFixSizedStack<int>> _historyByCell =
            new ConcurrentDictionary<int, ConcurrentFixSizedStack<int>>();


        /// <summary>
        /// Only drops the cell maps; afterwards the instance acts as empty and can still be used.
        /// </summary>
        public void Dispose()
        {
            _currentByCell.Clear();
            _historyByCell.Clear();
        }


        /// <summary>
        /// Records a transition for <paramref name="cellIndex"/> to <paramref name="dataSourceIndex"/>.
        /// If the cell previously held a different dataSource, that dataSource is pushed onto history
        /// when <paramref name="pushHistory"/> is <c>true</c> (default).
        /// </summary>
        /// <param name="cellIndex">Target cell index.</param>
        /// <param name="dataSourceIndex">The dataSource now active in the cell.</param>
        /// <param name="pushHistory">Whether to push the prior value onto the history stack. Use <c>false</c> during history restoration (Down/Push-back) to avoid an infinite ping-pong.</param>
        internal void UpdateCurrent(int cellIndex, int dataSourceIndex, bool pushHistory = true)
        {
            // A cell seen for the first time has no prior value, so nothing goes to history.
            if (_currentByCell.TryGetValue(cellIndex, out int prior))
            {
                // Showing the same source again must not push it, or Up/Down would step through
                // duplicates.
                if (dataSourceIndex == prior) return; // no-op
                // Restoring from history passes false so the value just popped isn't pushed back,
                // which would loop two entries forever.
                if (pushHistory) PushHistory(cellIndex, prior);
            }

            // Current is set after the push so history never holds the value now showing.
            _currentByCell.AddOrUpdate(cellIndex, dataSourceIndex);

            _historyByCell.TryGetValue(cellIndex, out ConcurrentFixSizedStack<int> history);
            // -1 in the log means the cell has never had a history stack.
            CellSequencer.WriteDebugMessage($"UpdateCurrent(): cellIndex={cellIndex}, dataSourceIndex={dataSourceIndex}, history={history?.Count ?? -1}");
        }


        /// <summary>
        /// Pushes <paramref name="dataSourceIndex"/> onto the bounded history stack of <paramref name="cellIndex"/>.
        /// </summary>
        private void PushHistory(int cellIndex, int dataSourceIndex)
        {
            // The stack is created lazily, so cells that never change have no history entry.
            _historyByCell.GetOrAdd(cellIndex, k => new ConcurrentFixSizedStack<int>(MAX_HISTORY_PER_CELL)).Push(dataSourceIndex);
            CellSequencer.WriteDebugMessage($"PushHistory(): cellIndex={cellIndex}, dataSourceIndex={dataSourceIndex}");
        }


        /// <summary>
        /// Restores the previously displayed dataSource for <paramref name="cellIndex"/>.
        /// Returns <c>false</c> if no history is available.
        /// </summary>
        /// <param name="cellIndex">Target cell index.</param>
        /// <param name="result">The dataSource index to display next (or <c>-1</c> on failure).</param>
        /// <returns><c>true</c> if a previous dataSource was restored.</returns>
        internal bool TryPopDataSourceIndex(int cellIndex, out int result)
        {
            // The pop happens before the check below, so even a rejected entry is removed from
            // history.
            if (_historyByCell.TryGetValue(cellIndex, out ConcurrentFixSizedStack<int> history) &&
                history.TryPop(out int previous))
            {
                // if we're down to the last one and it's equal to current, then we need to go back again because we weirdly already 'pushed back' to initial value
                // to handle for multiple use of the down button on our very first dataSource
                if (history.Count == 0 && 
                    _currentByCell.TryGetValue(cellIndex, out int current) &&
                    previous == current)
                {
                    // The last entry equals what is showing, so going back would change nothing;
                    // report no history rather than redisplay it.
                    result = -1;
                    return false;
                }

                result = previous;
                return true;
            }

            // An unknown cell and an empty stack both end here with -1.
            result = -1;
            return false;
        }


        /// <summary>
        /// Returns the dataSource index currently displayed in <paramref name="cellIndex"/>.
        /// </summary>
        internal bool TryGetCurrent(int cellIndex, out int dataSourceIndex)
        {
            if (_currentByCell.TryGetValue(cellIndex, out dataSourceIndex))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True until some cell records a current value, and again after Dispose.
        /// </summary>
        internal bool IsCurrentEmpty => _currentByCell.Count == 0;
    }
}
