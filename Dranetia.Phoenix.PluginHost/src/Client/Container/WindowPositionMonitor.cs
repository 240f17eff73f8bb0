/*
 * Keeps a plugin's child window laid over a parent window. It reads the parent's screen rectangle,
 * divides it by the system DPI scale and copies the result onto the child's position and size.
 * When there is a parent, each dimension change at once parks the child offscreen. A throttled
 * copy of the same stream puts the child back once no change has arrived for 200 ms. Both paths
 * share the _minimized flag and the last applied rectangle, which decide whether a repositioning
 * is skipped. Without a parent, the child is only minimized and no subscriptions are made.
 */
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Host.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;

namespace Dranetia.Phoenix.PluginHost.Client.Container
{
    public class WindowPositionMonitor : MarshalByRefNoCleanup, IDisposable
    {
        /// <summary>
        /// Coordinate used for both Left and Top to park the child far off any screen instead of
        /// minimizing it.
        /// </summary>
        private const int OFFSCREEN = -30000;

        private readonly IntPtr _parentWindow;
        private readonly IntPtr _ownerWindow;
        private readonly ILogger _logger;
        private readonly MarshalableWindow _childWindow;
        private readonly IDisposable _dimensionThrottlingSubscription = Disposable.Empty;
        private readonly IDisposable _dimensionSubscription = Disposable.Empty;
        /// <summary>
        /// Starts true so the first Reposition always applies the parent's rectangle, even if it
        /// equals the empty initial one.
        /// </summary>
        private bool _minimized = true;
        private Rect _lastParentRectangle = new Rect(0, 0, 0, 0);
        /// <summary>
        /// Screen DPI divided by 96, never below 1; for example, 144 DPI gives 1.5.
        /// </summary>
        private readonly float _scaleX = 1;
        private readonly float _scaleY = 1;

        public WindowPositionMonitor(
            MarshalableWindow childWindow,
            IntPtr parentWindow,
            IntPtr ownerWindow,
            IScheduler scheduler,
            ILogger logger,
            IObservable<Unit> dimensionChanges)
        {
            _childWindow = childWindow;
            _parentWindow = parentWindow;
            _ownerWindow = ownerWindow;
            _logger = logger;

            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                float dx = g.DpiX;
                float dy = g.DpiY;

                _scaleX = dx / 96f;
                _scaleY = dy / 96f;

                // We shouldn't scale down if the resolution is lower then 96 DPI
                if (_scaleX < 1 || _scaleY < 1)
                {
                    // If either axis is below 1, both axes are reset to 1.
                    _scaleX = 1;
                    _scaleY = 1;
                }
            }

            if (_parentWindow != IntPtr.Zero)
            {
                SetWindowOwner();

                // Fires only after 200 ms pass with no further change, so the child comes back
                // once moving or resizing settles.
                _dimensionThrottlingSubscription = dimensionChanges
                    .Throttle(TimeSpan.FromMilliseconds(200))
                    .ObserveOn(scheduler)
                    .Subscribe(_ => Reposition());

                // Every raw change hides the child at once, so it doesn't sit at a stale position
                // while the parent keeps changing.
                _dimensionSubscription = dimensionChanges
                    .ObserveOn(scheduler)
                    .Subscribe(_ =>
                    {
                        if (!_minimized)
                            Minimize();
                    });

                // Initial placement. Because _minimized starts true, this call skips the
                // unchanged-rectangle early return.
                Reposition();
            }
            else
            {
                _childWindow.WindowState = WindowState.Minimized;
            }
        }

        private void SetWindowOwner()
        {
            // An explicit owner wins. When it is zero, the topmost ancestor of the parent window
            // becomes the owner.
            var windowOwner = _ownerWindow == IntPtr.Zero ? GetTopLevelParentWindow(_parentWindow) : _ownerWindow;

            Win32.SetWindowOwner(_childWindow.Handle, windowOwner);
        }

        /// <summary>
        /// Calls Win32.GetParent recursively until it returns zero and returns the last non-zero
        /// handle. That is the input itself when it has no parent.
        /// </summary>
        private IntPtr GetTopLevelParentWindow(IntPtr window)
        {
            var parent = Win32.GetParent(window);

            if (parent != IntPtr.Zero)
                return GetTopLevelParentWindow(parent);
            else
                return window;
        }

        /// <summary>
        /// Without a parent window both fields are still Disposable.Empty, so this does nothing.
        /// </summary>
        public void Dispose()
        {
            _dimensionThrottlingSubscription.Dispose();
            _dimensionSubscription.Dispose();
        }

        private void Reposition()
        {
            // Divides the parent's rectangle by the DPI scales. At a scale of 1.5, a parent at
            // left 300 with width 900 gives the child left 200 and width 600.
            var rect = Win32.GetWindowRect(_parentWindow);

            // Looks like we need to adjust position and dimensions for DPI scaling of high DPI settings operating systems.
            Reposition(new Rect(new System.Windows.Point(rect.Left / _scaleX, rect.Top / _scaleY), new System.Windows.Size(rect.Width / _scaleX, rect.Height / _scaleY)));
        }

        private void Reposition(Rect newSizeAndPosition)
        {
            try
            {
                if (_parentWindow == IntPtr.Zero)
                    return;

                // Undoes a real minimized state so the child can be shown.
                if (_childWindow.WindowState == WindowState.Minimized)
                    _childWindow.WindowState = WindowState.Normal;

                // Captured before Restore clears the flag, because a child coming back from
                // offscreen must be placed again even if the parent has not moved.
                var wasMinimized = _minimized;
                if (_minimized)
                    Restore();

                // Skip only when the rectangle matches the last one applied and the child was not
                // parked offscreen.
                if (_lastParentRectangle.Left == newSizeAndPosition.Left
                    && _lastParentRectangle.Top == newSizeAndPosition.Top
                    && _lastParentRectangle.Right == newSizeAndPosition.Right
                    && _lastParentRectangle.Bottom == newSizeAndPosition.Bottom
                    && wasMinimized == false)
                {
                    return;
                }

                _lastParentRectangle = newSizeAndPosition;

                var newLeft = newSizeAndPosition.Left;
                var newTop = newSizeAndPosition.Top;
                var newWidth = newSizeAndPosition.Width;
                var newHeight = newSizeAndPosition.Height;

                // Each property is written only when it differs, and the list records which ones
                // for the debug log.
                var changes = new List<string>();
                if (_childWindow.Left != newLeft)
                {
                    changes.Add($"left to {newLeft}");
                    _childWindow.Left = newLeft;
                }
                if (_childWindow.Top != newTop)
                {
                    changes.Add($"top to {newTop}");
                    _childWindow.Top = newTop;
                }
                if (_childWindow.Width != newWidth)
                {
                    changes.Add($"width to {newWidth}");
                    _childWindow.Width = newWidth;
                }
                if (_childWindow.Height != newHeight)
                {
                    changes.Add($"height to {newHeight}");
                    _childWindow.Height = newHeight;
                }

                // Z-order is raised only when something actually moved or resized.
                if (changes.Any())
                {
                    OrderWindows();
                    _logger.Debug($"Setting {string.Join(", ", changes)}.");
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed, so they don't propagate into the Rx
                // subscriptions that call this method.
                _logger.Exception("Couldn't synchronize plugin window position.", exception);
            }
        }

        internal void OrderWindows()
        {
            if (_parentWindow != IntPtr.Zero)
            {
                // A zero insert-after handle with NoMove and NoSize puts the child at the top of
                // the z-order without changing its position or size. Nothing happens without a
                // parent.
                Win32.SetWindowPos(_childWindow.Handle, IntPtr.Zero, 0, 0, 0, 0,
                    SetWindowPosFlags.NoMove | SetWindowPosFlags.NoSize);
                _logger.Debug("Bringing container window to the front.");
            }
        }

        /// <summary>
        /// Hides the child by moving it to OFFSCREEN rather than changing its WindowState; its size
        /// stays as it was.
        /// </summary>
        private void Minimize()
        {
            _minimized = true;
            if (_childWindow.Top != OFFSCREEN)
            {
                _childWindow.Top = OFFSCREEN;
            }
            if (_childWindow.Left != OFFSCREEN)
            {
                _childWindow.Left = OFFSCREEN;
            }
        }

        /// <summary>
        /// Only clears the flag; the next placement in Reposition brings the child back on screen.
        /// </summary>
        private void Restore()
        {
            _minimized = false;
        }
    }
}
