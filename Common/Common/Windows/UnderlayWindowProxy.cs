// Stand-in for the video engine's underlay window process: a plain replacement that lets the client's code run.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The video underlay of a window. The renderer here is a stand-in that draws nowhere, so the underlay is
    /// the window's own handle once it exists.
    /// </summary>
    public class UnderlayWindowProxy : IDisposable
    {
        private readonly TaskCompletionSource<IntPtr> _started = new TaskCompletionSource<IntPtr>();

        /// <summary>
        /// An underlay of black, as video is shown on.
        /// </summary>
        public UnderlayWindowProxy(Window window)
            : this(window, Colors.Black)
        {
        }

        public UnderlayWindowProxy(Window window, Color backgroundColor)
        {
            BackgroundColor = backgroundColor;
            window.SourceInitialized += (s, e) =>
            {
                UnderlayWindowHandle = new WindowInteropHelper(window).Handle;
                _started.TrySetResult(UnderlayWindowHandle);
            };
        }

        public Color BackgroundColor { get; }

        public IntPtr UnderlayWindowHandle { get; private set; }

        public Task<IntPtr> UnderlayProcssStarted => _started.Task;

        public void Dispose()
        {
            _started.TrySetResult(IntPtr.Zero);
        }
    }
}
