/*
 * Creates the standalone prime window and keeps its placement in the user settings. NewPrimeWindow
 * builds a PrimeWindow around the shared prime view and hooks its move, resize and state events to
 * workspace-dirty messages. It restores the saved left, top and height unless the caller passes
 * overrides, then registers the window for z-index monitoring and with the dock manager. When the
 * window closes, its geometry is saved, and the application shuts down unless the user or the
 * system flagged the close. UpdatePrimeWindowLocation moves the first open prime window to a given
 * context and focuses it.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab.Messages;
using System;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    public class PrimeWindowComponent : IPrimeWindowComponent
    {
        /// <summary>
        /// A position sentinel: when either coordinate equals int.MinValue (held as a double),
        /// NewPrimeWindow centers the window instead of placing it at the stored coordinates.
        /// </summary>
        private const double NewWindowInMainMonitorPositionIndicator = int.MinValue;

        private readonly WindowManagerStateInfo _stateInfo;
        private readonly IWindowZIndexComponent _windowZIndexComponent;
        private readonly IWindowComponent _windowComponent;
        private readonly IApplicationLifecycle _appLifecycleComponent;
        private readonly IWindowEventsComponent _windowEventsComponent;
        /// <summary>
        /// Read only at the end of NewPrimeWindow, so the dock manager is not resolved until a
        /// window is created.
        /// </summary>
        private readonly Lazy<IPrimeDockManager> _primeDockManager;

        public PrimeWindowComponent(WindowManagerStateInfo stateInfo, IWindowZIndexComponent windowZIndexComponent, IWindowComponent windowComponent, IApplicationLifecycle appLifecycleComponent, IWindowEventsComponent windowEventsComponent, Lazy<IPrimeDockManager> primeDockManager)
        {
            _stateInfo = stateInfo;
            _windowZIndexComponent = windowZIndexComponent;
            _windowComponent = windowComponent;
            _appLifecycleComponent = appLifecycleComponent;
            _windowEventsComponent = windowEventsComponent;
            _primeDockManager = primeDockManager;
        }

        public PrimeWindow NewPrimeWindow(Point? windowPosition, double? height)
        {
            var window = new PrimeWindow(_stateInfo.PrimeView);
            // As a WPF owned window it stays above the main window and minimizes with it.
            window.Owner = Application.Current.MainWindow;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            window.LocationChanged += PrimeWindow_LocationChanged;
            window.SizeChanged += PrimeWindow_SizeChanged;
            window.StateChanged += PrimeWindow_StateChanged;
            window.Activated += (o, e) => { _windowComponent.ActivateTopMostWindows(); };
            window.Closed += (s, e) =>
            {
                // Geometry is stored only for a window with a positive size; a non-positive height
                // would fail the winHeight > 0 check on the next creation and cause centering.
                if (window.Height > 0 && window.Width > 0)
                {
                    Settings.Default.PrimeWindowTop = window.Top;
                    Settings.Default.PrimeWindowLeft = window.Left;
                    Settings.Default.PrimeWindowHeight = window.Height;
                    Settings.Default.Save();
                }
                // A close with neither flag set ends the whole application; after a user-flagged
                // close the flag is cleared, while the system flag is left as it is.
                if (!window.IsUserControlledClose && !window.IsSystemControlledClose)
                {
                    _appLifecycleComponent.ShutdownApplication();
                }
                else
                {
                    if (window.IsUserControlledClose)
                    {
                        window.IsUserControlledClose = false;
                    }
                }
            };

            // The prime view now lives in its own window, so it is marked as not docked in any tab
            // window.
            _stateInfo.PrimeViewModel.IsDockedInTabWindow = PrimeDockPosition.NONE;

            var left = Settings.Default.PrimeWindowLeft;
            var top = Settings.Default.PrimeWindowTop;
            var winHeight = Settings.Default.PrimeWindowHeight;

            if (windowPosition.HasValue)
            {
                left = windowPosition.Value.X;
                top = windowPosition.Value.Y;
            }

            if (height.HasValue)
            {
                winHeight = height.Value;
            }

            // Only the height is restored; the width is always passed as zero.
            var width = 0.0;

            // Example: saved left 100, top 50 and height 600 move the window there, while left
            // int.MinValue or height 0 center it on screen instead.
            if (left != NewWindowInMainMonitorPositionIndicator &&
                top != NewWindowInMainMonitorPositionIndicator &&
                winHeight > 0)
            {
                CommonGlobalWindowManager.MoveAndResizeWindow(window, left, top, width, winHeight);
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // In shared display mode the window is created but not shown, yet it is still
            // monitored and handed to the dock manager below.
            if (!_stateInfo.IsSharedDisplayMode)
            {
                window.Show();
                window.Activate();
            }

            _windowZIndexComponent.MonitorWindowZIndexChanges(window);
            _primeDockManager.Value.PrimeCurrentWindow = window;

            return window;
        }

        /// <summary>
        /// Any state change re-raises the topmost windows and marks the active workspace dirty so
        /// its layout is saved again.
        /// </summary>
        private void PrimeWindow_StateChanged(object sender, EventArgs e)
        {
            _windowComponent.ActivateTopMostWindows();
            Messenger.Default.Send(new ActiveWorkspaceIsDirtyMessage());
        }

        private void PrimeWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Messenger.Default.Send(new ActiveWorkspaceIsDirtyMessage());
        }

        private void PrimeWindow_LocationChanged(object sender, EventArgs e)
        {
            Messenger.Default.Send(new ActiveWorkspaceIsDirtyMessage());
        }

        public PrimeWindow UpdatePrimeWindowLocation(WindowContext windowContext)
        {
            // The first opened prime window is used; null is returned when none is open or the
            // first entry is null.
            var windows = _windowComponent.GetOpenedWindows<PrimeWindow>();
            if (windows == null || windows.Count == 0)
            {
                return null;
            }
            var mainWindow = windows.First();
            if (mainWindow == null)
            {
                return null;
            }

            // With a zero or negative dimension in the context the window is not moved, only
            // focused.
            if (windowContext.Height > 0 && windowContext.Width > 0)
            {
                _windowComponent.MoveAndResizeWindow(mainWindow, windowContext, false);
            }
            mainWindow.Focus();

            return mainWindow;
        }
    }
}
