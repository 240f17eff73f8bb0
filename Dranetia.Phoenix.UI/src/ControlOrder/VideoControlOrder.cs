/*
 * Control order that applies a PlayParameter to a single video cell's own playback manager. It
 * skips the command when the cell's collaborative state already holds an equal parameter. It
 * refuses with false while the cell belongs to the tab's sync group. Otherwise it positions the
 * manager at the sender's timestamp and runs the command through PlaybackCommandExecutor.
 */
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class VideoControlOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly PlayParameter _playParameter;
        private readonly ISerPlaybackState _playbackState;

        public VideoControlOrder(int cellIndex, PlayParameter playParameter, ISerPlaybackState playbackState)
        {
            _cellIndex = cellIndex;
            _playParameter = playParameter;
            _playbackState = playbackState;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            var cell = GetViewModelByIndex<VideoCellViewModelBase>(_cellIndex, tabViewModel);

            var currentParam = cell.CollaborativePlaybackState?.PlayParameter;
            if (currentParam != null && currentParam.Equals(_playParameter))
            {
                return Task.FromResult(true);
            }

            // A cell in the sync group is left alone so that only the group's manager moves it,
            // and the order reports false.
            if (tabViewModel.CurrentSyncPlaybackManager.SyncPlaybackGroup.Contains<ICanDoPlayback>(cell))
            {
                Log.Debug("Did not send single video control command to decoder because cell is in sync group.");
                return Task.FromResult(false);
            }

            // Set before the command so it runs from the sender's timestamp.
            cell.PlaybackManager.Position = _playbackState.Timestamp;

            var playbackCommandExecutor = new PlaybackCommandExecutor(cell.PlaybackManager, _playParameter);

            return playbackCommandExecutor.RunPlayParameterCommand();
        }

        public override string ToString()
        {
            return $"{nameof(VideoControlOrder)} - Cell: {_cellIndex}, Param: {_playParameter}.";
        }
    }
}
