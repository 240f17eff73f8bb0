/*
 * Finds monitors by number across the repository's connected sites and reads or edits their cells.
 * Every lookup walks the connected sites in order and takes the first monitor with that number.
 * Cell indexes start at 1. A cell index of zero or less throws ArgumentOutOfRangeException. A
 * missing monitor or a cell index past the last cell gives false instead of throwing.
 */
using Dranetia.Phoenix.Interfaces.Monitor;
using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Monitors
{
    public class RemoteMonitorService : IRemoteMonitorService
    {
        /// <summary>
        /// Speed given to a pushed data source when the caller supplies none.
        /// </summary>
        public const int DEFAULT_SEND_CELL = 1;
        private readonly ISecurityManager _securityManager;
        private readonly ISerRepository _repository;

        public RemoteMonitorService(ISecurityManager securityManager)
        {
            if (securityManager == null)
            {
                throw new ArgumentNullException();
            }

            _securityManager = securityManager;
            // The repository is taken once, when the service is built.
            _repository = securityManager.Repository;
        }

        public async Task<bool> Exists(int monitorNumber)
        {
            var monitor = await GetFirstMonitorAsync(null, monitorNumber);
            return monitor != null;
        }

        public async Task<bool> Exists(int monitorNumber, int cellIndex)
        {
            if (cellIndex <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            var monitor = await GetFirstMonitorAsync(null, monitorNumber);
            // With 4 cells, index 4 gives true and index 5 gives false; if no monitor is found,
            // the lifted comparison against null gives false.
            return cellIndex <= monitor?.Cells.Count();
        }

        public async Task<bool> PushDatasourceToMonitor(int monitorNumber, int cellIndex, string dataSourceId, int? speed, DateTime? startTime = null)
        {
            ValidateCellIndex(cellIndex);

            // A data source pushed without a speed gets 1. When dataSourceId is null, the cell's
            // existing speed is kept.
            if (!speed.HasValue && dataSourceId != null)
            {
                speed = DEFAULT_SEND_CELL;
            }

            bool result = false;
            var monitor = await GetFirstMonitorAsync(null, monitorNumber);
            if (monitor != null && monitor.Cells.Count() >= cellIndex)
            {
                // The index starts at 1 while the array starts at 0, so cellIndex 1 writes
                // Cells[0].
                var cell = monitor.Cells[cellIndex - 1];
                cell.DataSourceId = dataSourceId;
                if(speed.HasValue)
                {
                    cell.Speed = speed.Value;
                }
                // Time is always overwritten, so a null startTime clears any earlier time.
                cell.Time = startTime;

                result = await cell.SaveAsyncIfNeeded();
            }
            return result;
        }

        public async Task<bool> UpdateCellPtzProperties(int monitorNumber, int cellIndex, int? x, int? y, int? z, double? cropWidth, double? cropHeight)
        {
            ValidateCellIndex(cellIndex);

            bool result = false;
            var monitor = await GetFirstMonitorAsync(null, monitorNumber);
            if (monitor != null && monitor.Cells.Count() >= cellIndex)
            {
                // The index starting at 1 is passed on to the monitor unchanged.
                result = await monitor.UpdateCellPtzPropertiesAsync(cellIndex, x, y, z, cropWidth, cropHeight);
            }

            return result;
        }

        public async Task<bool> UserCanEditMonitor(int monitorNumber)
        {
            var monitor = await GetFirstMonitorAsync(null, monitorNumber);
            // Gives false when no monitor has that number.
            return monitor?.CanEdit ?? false;
        }

        #region Private

        private void ValidateCellIndex(int cellIndex)
        {
            if (cellIndex <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A null or empty systemID matches every site, and every call in this class passes null.
        /// Sites are queried one after another, and the search stops at the first site that returns
        /// a monitor.
        /// </summary>
        private async Task<ISerMonitor> GetFirstMonitorAsync(string systemID, int monitorNumber)
        {
            foreach (var site in _repository.ConnectionStore.GetConnectedSites())
            {
                if (string.IsNullOrEmpty(systemID) || systemID == site.SystemId)
                {
                    var monitor = await _repository.Monitors.GetMonitorByNumberAsync(site.SystemId, monitorNumber);
                    if (monitor != null)
                    {
                        return monitor;
                    }
                }
            }

            return null;
        }

        #endregion

    }
}
