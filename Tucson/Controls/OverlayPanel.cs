// Stand-in for the video engine's render surface: a plain replacement that lets the client's code run.
using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.Overlays;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// The element a cell's video and its overlays are drawn on. The renderer is a stand-in, so it shows its
    /// children only; it keeps the crop of the video and the window the video goes to.
    /// </summary>
    public class OverlayPanel : Grid, IOverlayPanel, IVideoable, IOverlayable, IDisposable
    {
        private bool _isHidden;

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                _isHidden = value;
                Visibility = value ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// The part of the frame shown, in fractions of it.
        /// </summary>
        public Rect CropBounds { get; set; } = new Rect(0, 0, 1, 1);

        public IntPtr VideoWindowHandle { get; set; }

        /// <summary>
        /// The window (with its video underlay) the panel is in.
        /// </summary>
        public ILayer Layer => Window.GetWindow(this) as ILayer;

        /// <summary>
        /// Told when the element moved or was resized: the video and its overlays follow it on the next layout pass.
        /// </summary>
        public void OnVideoMoved()
        {
            InvalidateArrange();
        }

        /// <summary>
        /// The stand-in renderer draws video and overlays on the panel itself.
        /// </summary>
        public IVideoable Video => this;

        public IOverlayable Overlay => this;

        public FrameworkElement Visual => this;

        public bool IsReady => IsLoaded;

        public void OnUpdateRequested(object requester)
        {
            InvalidateVisual();
        }

        public void UpdateSwapImage()
        {
            InvalidateVisual();
        }

        public void ShowSwapImage()
        {
        }

        public void HideSwapImage()
        {
        }

        /// <summary>
        /// Lets go of the view model and the children once the cell view is done with the panel.
        /// </summary>
        public void Dispose()
        {
            DataContext = null;
            Children.Clear();
        }
    }
}
