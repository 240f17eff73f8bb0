using System;
using System.Collections.Generic;

using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Collects cell selections per monitor and per cell index, each cell's list kept newest first.
    /// </summary>
    public class MonitorCellSelectionChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        /// <summary>
        /// True if this message was caused by a selection change on a monitor attached to this client,
        /// False if it was caused by a streaming selection change from another client.
        /// </summary>
        public bool IsChangeFromMySystem { get; }

        public MonitorCellSelectionChangedMessage( bool isChangeFromMySystem )
        {
            IsChangeFromMySystem = isChangeFromMySystem;
        }

        /// <summary>
        /// Add a MonitorCellSelectionModel
        /// </summary>
        /// <param name="monitorId">Id of the monitor this selection is for</param>
        /// <param name="monitorNumber">
        /// Monitor number for the monitor. Optional, but needed if GetMonitorIdFromNumber will be used.
        /// </param>
        /// <param name="selection">The selection model to add</param>
        /// <param name="isLocalOwner">
        /// True if this message was caused by a selection change on a monitor attached to this client,
        /// False if it was caused by a streaming selection change from another client.
        /// </param>
        public void AddMonitorCellSelection(
           string monitorId, int? monitorNumber, MonitorCellSelectionModel selection, bool isLocalOwner = false )
        {
            // First selection for a monitor creates its cell map.
            if ( !_cellSelections.TryGetValue( monitorId, out Dictionary<int, MonitorCellSelections> monitor ) )
            {
                monitor = new Dictionary<int, MonitorCellSelections>();
                _cellSelections[ monitorId ] = monitor;
            }

            // Cells are keyed by CellIndex; a repeated index reuses the same entry.
            if ( !monitor.TryGetValue( selection.CellIndex, out MonitorCellSelections cell ) )
            {
                cell = new MonitorCellSelections();
                monitor[ selection.CellIndex ] = cell;
            }

            if ( isLocalOwner )
            {
                //  Model always streams 2 selections for every change. When they arrive out of order and
                //  the selection owner is local, we want to ignore updates from other clients IF
                //  the selection owner is local.
                // otherwise we'll end up ignoring all network updates and show the current selection owner.
                cell.IsMostRecentSelectionOwnerLocal = selection.LastModifiedTime >= cell.GetLastModifiedTime();
            }

            // Must run after the ownership check, which compares against the newest time before
            // this selection is added.
            cell.AddSelection( selection );

            // Without a number no mapping is stored, and GetMonitorIdFromNumber returns null for
            // it. A later id for the same number overwrites the earlier one.
            if ( monitorNumber != null )
            {
                _monitorNumberToMonitorId[ monitorNumber.Value ] = monitorId;
            }
        }

        /// <summary>
        /// Check if a monitor is in the selection list at all
        /// </summary>
        /// <param name="monitorId">The ID of the monitor to check for.</param>
        /// <returns>True if the monitor has a selection, false otherwise.</returns>
        public bool IsMonitorSelected( string monitorId )
        {
            // True once any selection was added for this monitor, whatever the cell.
            return _cellSelections.ContainsKey( monitorId );
        }


        /// <summary>
        /// Find the MonitorId for a monitor number.
        /// Only needed when selections from a monitor does not directly contain its ID.
        /// i.e. Cleared monitors live updates.
        /// </summary>
        /// <param name="monitorNumber">The monitor number to search for</param>
        /// <returns>Monitor ID, null if we have no mapping for this monitor number.</returns>
        public string GetMonitorIdFromNumber( int monitorNumber )
        {
            // Unknown numbers leave monitorId null.
            _monitorNumberToMonitorId.TryGetValue( monitorNumber, out string monitorId );
            return monitorId;
        }

        /// <summary>
        /// Gets the list of selections for a cell, sorted in order from most recent to least recently modified
        /// </summary>
        /// <param name="monitorId">ID of the monitor</param>
        /// <param name="cellIdx">Index of the cell on the monitor</param>
        /// <param name="isLocalOwner">
        /// Flag indicating whether the selection owner is owned locally or from a remote control.
        /// </param>
        /// <param name="selections">Reference to a list of selections for a certain monitor cell</param>
        /// <returns>Flag indicating if the matching monitor cell selections were found</returns>
        public bool GetMonitorCellSelections(
           string monitorId, int cellIdx, out bool isLocalOwner, out IReadOnlyCollection<MonitorCellSelectionModel> selections )
        {
            // On a miss the caller gets false, isLocalOwner false and an empty list, never null.
            var isFound = false;
            isLocalOwner = false;
            selections = new LinkedList<MonitorCellSelectionModel>();

            _cellSelections.TryGetValue( monitorId, out Dictionary<int, MonitorCellSelections> monitor );

            if ( monitor != null && monitor.TryGetValue( cellIdx, out MonitorCellSelections cell ) )
            {
                isFound = true;
                isLocalOwner = cell.IsMostRecentSelectionOwnerLocal;
                // Returns the live list, not a copy; later additions show through it.
                selections = cell.Selections;
            }

            return isFound;
        }

        /// <summary>
        /// Selections for a specific cell
        /// </summary>
        private class MonitorCellSelections
        {
            /// <summary>
            /// True if one of the selections in Selections is from this client's local control, and that
            /// selection has occurred at least as recently as any other selection on this cell.
            /// False if the local control instance is not the most recent selector of this cell, or is
            /// not present at all.
            /// </summary>
            internal bool IsMostRecentSelectionOwnerLocal { get; set; }
            internal LinkedList<MonitorCellSelectionModel> Selections { get; set; }

            internal MonitorCellSelections()
            {
                Selections = new LinkedList<MonitorCellSelectionModel>();
            }

            /// <summary>
            /// Ensures the list of selections for this monitor cell remains sorted from most recent to
            /// least recently modified
            /// </summary>
            internal void AddSelection( MonitorCellSelectionModel selection )
            {
                //If new selection is most recent, add to front (or new entry)
                if ( selection.LastModifiedTime > GetLastModifiedTime() )
                {
                    // Strictly newer goes first. With an empty list the minimum time lets any
                    // later value land here.
                    Selections.AddFirst( selection );
                }
                //If new selection is stale, add to end (or new entry)
                else
                {
                    // Equal or older times go last, so ties keep arrival order behind the front.
                    // Only the head is compared, so older items among themselves stay in arrival
                    // order.
                    Selections.AddLast( selection );
                }
            }

            /// <summary>
            /// Gets the time the LAST modification was made to the current cell.
            /// Used for ordering MonitorCellSelectionModel instances, with the
            /// first item having the earliest modification time.
            /// </summary>
            internal DateTime GetLastModifiedTime()
            {
                // An empty list reports DateTime.MinValue, so the first selection is always
                // treated as newest.
                return ( Selections.First?.Value.LastModifiedTime ) ?? DateTime.MinValue;
            }
        }

        /// <summary>
        /// Keyed by monitor id, then by cell index.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, MonitorCellSelections>> _cellSelections =
           new Dictionary<string, Dictionary<int, MonitorCellSelections>>();

        private readonly Dictionary<int, string> _monitorNumberToMonitorId = new Dictionary<int, string>();
    }
}
