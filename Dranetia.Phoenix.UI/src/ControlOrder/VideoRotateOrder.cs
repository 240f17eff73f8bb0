/*
 * Control order that rotates one video cell by running its context menu's rotate command, with the
 * rotation taken from an integer.
 */
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class VideoRotateOrder : TabControlOrder
    {
        private readonly int _cellIndex;
        private readonly VideoRotation _rotation;

        public VideoRotateOrder(int cellIndex, int videoRotation)
        {
            _cellIndex = cellIndex;  

            if(!Enum.IsDefined(typeof(VideoRotation), _rotation))
            {
                throw new ArgumentException($"{videoRotation} is not a valid rotation value.");
            }

            // The integer is cast to VideoRotation and kept for Execute and ToString.
            _rotation = (VideoRotation) videoRotation;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // A non-video cell at this index throws CellNotFoundException.
            var videoCellViewModel = GetViewModelByIndex<VideoCellViewModelBase>(_cellIndex, tabViewModel);

            // Uses the cell's context-menu RotateCommand, passing the rotation as the command
            // parameter.
            videoCellViewModel.CellContextMenuViewModel.RotateCommand.Execute(_rotation);        

            return Task.FromResult(true);
        }

        public override string ToString()
        {
            return $"{nameof(VideoRotateOrder)} - Cell: {_cellIndex}, Rotation: {_rotation}.";
        }
    }
}
