/*
 * Drives the clip details popup. A context menu command builds a ClipDetailsModel for the clip
 * under the menu, anchors the popup to that clip's grid and opens it, and the close command clears
 * the anchor and closes it again.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    public class ClipDetailsViewModel : SeViewModelBase
    {
        /// <summary>
        /// The width assumed for the popup, used to centre it horizontally.
        /// </summary>
        private const double POPUP_WIDTH = 330;

        private readonly IDispatcher _dispatcher;
        private ClipDetailsModel _clipDetailsModel;
        private Grid _clipDetailsPlacementTarget;
        private double _horizontalOffset;
        private bool _isClipDetailsOpen;

        public ClipDetailsViewModel(IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            this.CloseCommand = new RelayCommand(ExecuteCloseCommand);
        }

        public RelayCommand CloseCommand { get; }

        public ClipDetailsModel ClipDetailsModel
        {
            get { return _clipDetailsModel; }
            set
            {
                this.Set(ref _clipDetailsModel, value, false, this.NameOf<ClipDetailsViewModel>(o => o.ClipDetailsModel));
            }
        }

        public Grid ClipDetailsPlacementTarget
        {
            get { return _clipDetailsPlacementTarget; }
            set
            {
                this.Set(ref _clipDetailsPlacementTarget, value, false, this.NameOf<ClipDetailsViewModel>(o => o.ClipDetailsPlacementTarget));
            }
        }

        public double HorizontalOffset
        {
            get { return _horizontalOffset; }
            set
            {
                this.Set(ref _horizontalOffset, value, false, this.NameOf<ClipDetailsViewModel>(o => o.HorizontalOffset));
            }
        }

        public bool IsClipDetailsOpen
        {
            get { return _isClipDetailsOpen; }
            set
            {
                this.Set(ref _isClipDetailsOpen, value, false, this.NameOf<ClipDetailsViewModel>(o => o.IsClipDetailsOpen));
            }
        }

        /// <summary>
        /// Closes and detaches any open popup first, so it stays closed when the menu, its target
        /// grid or the grid's clip is missing. The clip is read from the DataContext of the grid
        /// the menu was opened on.
        /// </summary>
        public void ExecuteShowClipDetailsCommand(ContextMenu contextMenu)
        {
            ClipDetailsPlacementTarget = null;
            IsClipDetailsOpen = false;

            if (contextMenu != null)
            {
                var clipStackPanel = contextMenu.PlacementTarget as Grid;
                if (clipStackPanel != null)
                {
                    var clip = clipStackPanel.DataContext as Cell.Models.IClipModel;
                    if (clip != null)
                    {
                        var dataSource = clip.SerDataSource;
                        this.ClipDetailsModel = new ClipDetailsModel(clip, dataSource, _dispatcher);
                        ClipDetailsPlacementTarget = clipStackPanel;

                        var menuPoint = Mouse.GetPosition(contextMenu);
                        var clipMenuPoint = Mouse.GetPosition(clipStackPanel);
                        // The difference between the two mouse readings is the horizontal distance
                        // from the grid's origin to the menu's origin, and subtracting half the
                        // popup width centres the popup there. For example, 200 − 10 − 165 gives
                        // an offset of 25.
                        HorizontalOffset = clipMenuPoint.X - menuPoint.X - POPUP_WIDTH / 2;
                        IsClipDetailsOpen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the placement target as well as closing, matching the reset at the start of a
        /// show.
        /// </summary>
        private void ExecuteCloseCommand()
        {
            ClipDetailsPlacementTarget = null;
            IsClipDetailsOpen = false;
        }
    }
}
