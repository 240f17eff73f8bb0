/*
 * Tracks one monitor-wall cell together with the playback manager built for it, and turns selected
 * property changes from both into two events. SetPlaybackManager can be called repeatedly: each
 * call tears down the previous manager, moves the cell subscription, then builds a new manager
 * that receives the local cell's playback manager when one is given. Cell changes are watched only
 * when a local monitor cell was passed, so OnLocalCellSourceChanged fires only then, while
 * OnIsLiveModeChanged follows the playback manager for any cell. Dispose detaches both handlers
 * and disposes the current manager.
 */
using System;
using System.ComponentModel;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    internal class MonitorCellInfo : SeObservableObject, IDisposable
    {
        #region Members

        /// <summary>
        /// Set by Dispose(bool) so that later Dispose calls do nothing.
        /// </summary>
        private bool _disposed;

        MonitorCellPlaybackManager _playback;
        CellViewModelBase _localMonitorCell;
        private MonitorCellModel _cell;

        #endregion

        #region events

        public event EventHandler<MonitorCellModel> OnLocalCellSourceChanged;
        public event EventHandler<MonitorCellModel> OnIsLiveModeChanged;

        #endregion

        #region properties

        /// <summary>
        /// True only while the latest SetPlaybackManager call received a local cell;
        /// SubscribeToCell uses it to decide whether to watch the cell.
        /// </summary>
        public bool IsLocalMonitorCell => _localMonitorCell != null;

        #endregion

        #region constructors

        public MonitorCellInfo()
        {
        }

        #endregion

        #region properties
        public MonitorCellPlaybackManager Playback
        {
            get => _playback;
            private set => Set(ref _playback, value);
        }

        #endregion

        #region public methods

        public void SetPlaybackManager(ISecurityManager securityManager, MonitorCellModel cell, CellViewModelBase localMonitorCell = null)
        {
            // Stored first because SubscribeToCell reads IsLocalMonitorCell, which depends on this
            // field.
            _localMonitorCell = localMonitorCell;

            if (Playback != null)
            {
                // Detached before disposal so notifications from the discarded manager no longer
                // reach this object.
                Playback.PropertyChanged -= Playback_PropertyChanged;
                Playback.Dispose();

            }

            // Must run before _cell is overwritten, since it removes the handler from the previous
            // cell still held in _cell.
            SubscribeToCell(cell);

            _cell = cell;

            // The third argument is null when no local cell was given.
            Playback = new MonitorCellPlaybackManager(securityManager, _cell, _localMonitorCell?.PlaybackManager);
            Playback.PropertyChanged += Playback_PropertyChanged;
        }

        private void SubscribeToCell(MonitorCellModel cell)
        {

            if (_cell != null)
            {
                _cell.PropertyChanged -= Cell_PropertyChanged;
            }

            if (IsLocalMonitorCell)
            {
                cell.PropertyChanged += Cell_PropertyChanged;
            }

        }

        private void Cell_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MonitorCellModel.DataSourceId))
            {
                // The changed cell is the event argument; the cast gives null if the sender is not
                // a MonitorCellModel.
                OnLocalCellSourceChanged?.Invoke(this, sender as MonitorCellModel);
            }
        }

        private void Playback_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Playback.IsInLiveMode))
            {
                // Reports the current cell, not the manager, as the argument.
                OnIsLiveModeChanged?.Invoke(this, _cell);
            }
        }
        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // With disposing false, handlers stay attached and the manager is not disposed;
                // only the flag is set.
                if (disposing)
                {
                    if (Playback != null)
                    {
                        Playback.PropertyChanged -= Playback_PropertyChanged;
                        Playback.Dispose();
                    }

                    if (_cell != null)
                    {
                        _cell.PropertyChanged -= Cell_PropertyChanged;
                    }
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}
