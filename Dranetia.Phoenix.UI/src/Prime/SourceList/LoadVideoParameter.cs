using System;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Defines additional parameters for loading video to cells
    /// </summary>
    public class LoadVideoParameter
    {
        /*
            This implementation of ReplayScope will be wrong at edges of the valid range, e.g. if we attempt
            to, say, view a video2 which started 20 minutes after the beginning of the month.
            Serenity is just going to rebase us.
        */
        private const int DEFAULT_SCOPE_IN_MINUTES = 60;

        public ISerDataSource DataSource { get; }

        public CellViewModelBase Cell { get; }

        public bool AutoPtzMode { get; }

        public bool SelectCell { get; }

        public bool AutoMaximizeMode { get; }

        public DateTime? Timestamp { get; }

        /// <summary>
        /// Stays NotApplicable unless the caller sets it after construction.
        /// </summary>
        public StorageSource DataStorageSource { get; set; } = StorageSource.NotApplicable;

        public LoadVideoParameter(
            ISerDataSource dataSource,
            CellViewModelBase cell,
            bool autoMaximizeMode = false,
            DateTime? timestamp = default,
            bool selectCell = false)
        {
            DataSource = dataSource;
            Cell = cell;
            Timestamp = timestamp;
            // Cell must not be null; it is dereferenced here to decide the PTZ start mode.
            AutoPtzMode = cell.ShouldDataSourceStartInPtzMode(dataSource);
            // Maximizing only happens when the caller asks for it and the cell has maximizing
            // enabled.
            AutoMaximizeMode = cell.IsMaximizedCellActivated && autoMaximizeMode;
            SelectCell = selectCell;
        }

        public ISerPlaybackState ToPlaybackState()
        {
            if (Timestamp.HasValue)
            {
                DateTime timestamp = Timestamp.Value;
                // The window is centred on the timestamp: 60 / 2 = 30, so 12:00 plays from 11:30
                // to 12:30.
                var replayScope = DEFAULT_SCOPE_IN_MINUTES / 2;
                DateTime valueTimestampFrom = timestamp.AddMinutes(-replayScope);
                DateTime valueTimestampTo = timestamp.AddMinutes(replayScope);

                // Playback starts at the timestamp itself rather than at the start of the window.
                return new SerPlaybackState(VcrMode.Play, 0, Timestamp.Value, valueTimestampFrom, valueTimestampTo, DEFAULT_SCOPE_IN_MINUTES);
            }

            // No timestamp means live video.
            return SerPlaybackState.GetLivePlaybackState();
        }
    }
}
