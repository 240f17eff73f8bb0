/*
 * Control order that loads a video data source into one cell of a tab and returns the tab's load
 * task. It carries a playback state, an auto-maximize flag and a rotation. The three-argument
 * constructor supplies no auto-maximize and normal rotation.
 */
using NodaTime;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class LoadVideoOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly string _dataSourceId;
        private readonly ISerPlaybackState _playbackState;
        private readonly bool _autoMaximize;
        private readonly VideoRotation _rotation;

        /// <summary>
        /// Shorthand for no auto-maximize and VideoRotation.Normal.
        /// </summary>
        public LoadVideoOrder(int cellIndex, string dataSourceId, ISerPlaybackState playbackState)
            : this(cellIndex, dataSourceId, playbackState, false, VideoRotation.Normal)
        {  
        }

        public LoadVideoOrder(int cellIndex, string dataSourceId, ISerPlaybackState playbackState,
            bool autoMaximize, VideoRotation rotation)
        {
            _cellIndex = cellIndex;
            _dataSourceId = dataSourceId;
            _playbackState = playbackState;
            _autoMaximize = autoMaximize;
            _rotation = rotation;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Any cell type qualifies here, unlike the video-only orders. An unknown index throws
            // CellNotFoundException.
            var cell = GetViewModelByIndex<CellViewModelBase>(_cellIndex, tabViewModel);
            
            // For every order of this type, the fourth argument is false and the storage source is
            // StorageSource.All.
            return tabViewModel.LoadVideo(cell, _dataSourceId, _autoMaximize, false, _playbackState, rotation: _rotation, dataStorageSource: StorageSource.All);
        }

        public override string ToString()
        {
            return $"{nameof(LoadVideoOrder)} - Cell: {_cellIndex}, Datasource {_dataSourceId}";
        }
    }
}
