using System;
using System.Windows;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Places a window at a position and size and keeps it on the screens. While it places a window not yet loaded,
    /// the window is marked (<see cref="GetIsMoveWindowHelperWindow"/>) and told when done
    /// (<see cref="IMoveWindowHelperCallback"/>).
    /// </summary>
    public class MoveWindowHelper
    {
        public static readonly DependencyProperty IsMoveWindowHelperWindowProperty = DependencyProperty.RegisterAttached(
            "IsMoveWindowHelperWindow", typeof(bool), typeof(MoveWindowHelper), new PropertyMetadata(false));

        private readonly Window _window;
        private readonly bool _minimizeIfOffScreen;

        public MoveWindowHelper(Window window, bool minimizeIfOffScreen)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _minimizeIfOffScreen = minimizeIfOffScreen;
        }

        public static bool GetIsMoveWindowHelperWindow(DependencyObject obj) => (bool)obj.GetValue(IsMoveWindowHelperWindowProperty);

        public static void SetIsMoveWindowHelperWindow(DependencyObject obj, bool value) => obj.SetValue(IsMoveWindowHelperWindowProperty, value);

        /// <summary>
        /// Moves and sizes the window (a null value stays as it is). A place off every screen minimizes the window
        /// when the helper was made to, else the window is brought onto the work area.
        /// </summary>
        public void MoveAndResizeWindow(double? left, double? top, double? width, double? height)
        {
            bool waitForLoad = !_window.IsLoaded;
            if (waitForLoad)
            {
                SetIsMoveWindowHelperWindow(_window, true);
            }

            _window.MoveAndResizeWindow(left, top, width, height);
            if (_minimizeIfOffScreen && !IntersectsVirtualScreen(WindowRect))
            {
                _window.WindowState = WindowState.Minimized;
            }
            else
            {
                EnsureWindowOnWorkspace(false);
            }

            if (waitForLoad)
            {
                RoutedEventHandler loaded = null;
                loaded = (s, e) =>
                {
                    _window.Loaded -= loaded;
                    _window.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(Completed));
                };
                _window.Loaded += loaded;
            }
        }

        /// <summary>
        /// Brings a window lying off the screens onto the work area, and one sticking out of the work area back
        /// inside it; with resizeToFit a window larger than the work area is shrunk to it.
        /// </summary>
        public void EnsureWindowOnWorkspace(bool resizeToFit)
        {
            Rect workArea = SystemParameters.WorkArea;
            Rect window = WindowRect;
            if (resizeToFit)
            {
                _window.Width = Math.Min(window.Width, workArea.Width);
                _window.Height = Math.Min(window.Height, workArea.Height);
                window = WindowRect;
            }

            if (!IntersectsVirtualScreen(window))
            {
                _window.Left = workArea.Left;
                _window.Top = workArea.Top;
                return;
            }

            var virtualScreen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (window.Right > virtualScreen.Right)
            {
                _window.Left = Math.Max(virtualScreen.Left, virtualScreen.Right - window.Width);
            }
            if (window.Bottom > virtualScreen.Bottom)
            {
                _window.Top = Math.Max(virtualScreen.Top, virtualScreen.Bottom - window.Height);
            }
            if (window.Left < virtualScreen.Left)
            {
                _window.Left = virtualScreen.Left;
            }
            if (window.Top < virtualScreen.Top)
            {
                _window.Top = virtualScreen.Top;
            }
        }

        private Rect WindowRect
        {
            get
            {
                double width = double.IsNaN(_window.Width) ? _window.ActualWidth : _window.Width;
                double height = double.IsNaN(_window.Height) ? _window.ActualHeight : _window.Height;
                double left = double.IsNaN(_window.Left) ? 0 : _window.Left;
                double top = double.IsNaN(_window.Top) ? 0 : _window.Top;
                return new Rect(left, top, Math.Max(0, width), Math.Max(0, height));
            }
        }

        private static bool IntersectsVirtualScreen(Rect rect)
        {
            var virtualScreen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            return virtualScreen.IntersectsWith(rect);
        }

        private void Completed()
        {
            SetIsMoveWindowHelperWindow(_window, false);
            (_window as IMoveWindowHelperCallback)?.MoveWindowHelperCompleted();
        }
    }
}
