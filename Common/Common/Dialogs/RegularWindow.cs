using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A main window of the client: it sees its window messages and tells when it is being dragged.
    /// </summary>
    public class RegularWindow : Window
    {
        private bool _isDragging;

        public event EventHandler<IsDraggingChangedEventArgs> IsDraggingChanged;

        public bool IsDragging
        {
            get => _isDragging;
            private set
            {
                if (_isDragging != value)
                {
                    _isDragging = value;
                    IsDraggingChanged?.Invoke(this, new IsDraggingChangedEventArgs(value));
                }
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return OnWindowMessage(hwnd, (WindowMessage)msg, wParam, lParam, ref handled);
        }

        protected virtual IntPtr OnWindowMessage(IntPtr hwnd, WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        public new void DragMove()
        {
            IsDragging = true;
            try
            {
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    base.DragMove();
                }
            }
            finally
            {
                IsDragging = false;
            }
        }
    }
}
