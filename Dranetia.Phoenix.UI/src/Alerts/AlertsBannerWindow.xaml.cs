/*
 * Hosts the alerts view in a window that refuses to close unless AllowClose is set, and that
 * follows the view's height while keeping its bottom edge fixed. Handlers are attached before
 * InitializeComponent so early size events are caught. Once Loaded, the window binds its own
 * Visibility through the AlertCountToBannerWindowVisibility converter and sets its scaled width.
 * Dragging and height changes share the _bottomAnchored flag, which decides which edge stays put
 * when the view shrinks.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.PerMonitorDpi;
using Dranetia.Phoenix.Common.Windows;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Alerts
{
    public partial class AlertsBannerWindow : Window
    {
        /// <summary>
        /// A height at or below this marks a window not yet laid out; the first view resize then
        /// only adopts the new height.
        /// </summary>
        private const double NON_INITIALIZED_HEIGHT = 2;
        private const double ALERTS_WIDTH = 490;

        /// <summary>
        /// Cleared only when growth would push the top above the work area; shrinking then keeps
        /// the top fixed instead of the bottom.
        /// </summary>
        private bool _bottomAnchored = true;

        public bool AllowClose { get; set; }

        public AlertsBannerWindow(AlertsViewMode viewMode)
        {
            new PerMonitorDpiBehavior(this);
            AllowClose = false;
            SourceInitialized += (sender, e) => { (sender as Window).SetWindowOptions(false); };
            SizeChanged += AlertsBannerWindow_SizeChanged;
            InitializeComponent();

            alertsView.ViewMode = viewMode;

            alertsView.SizeChanged += alertsView_SizeChanged;
            // After a drag, the window's current bottom edge becomes the anchor again.
            alertsView.MouseLeftButtonDown += (s, e) => { DragMove(); _bottomAnchored = true; };

            Loaded += (s, e) =>
            {
                // Built in Loaded, so the paths resolve against the DataContext set by then.
                var binding = new MultiBinding();
                binding.Converter = this.FindResource("AlertCountToBannerWindowVisibility") as IMultiValueConverter;
                binding.Bindings.Add(new Binding("ExpandedItemsView.Count"));
                binding.Bindings.Add(new Binding("ExpandedItemsView"));
                binding.NotifyOnSourceUpdated = true;
                SetBinding(VisibilityProperty, binding);

                AdjustSize();
            };
        }

        private void AlertsBannerWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs once: after the first real layout the window is moved onto the workspace and
            // the handler detaches itself.
            if (ActualHeight > NON_INITIALIZED_HEIGHT && ActualWidth > 0)
            {
                new MoveWindowHelper(this, false).EnsureWindowOnWorkspace(false);
                SizeChanged -= AlertsBannerWindow_SizeChanged;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!AllowClose)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        private void alertsView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The view's new height, scaled by the ratio for this window's monitor.
            var newHeight = MonitorDpi.GetScaleRatioForWindow(this) * e.NewSize.Height;
            if (Height <= NON_INITIALIZED_HEIGHT)
            {
                Height = newHeight;
                return;
            }

            var screen = this.GetScreen();
            // Example: Top 600, Height 200, new height 300 gives diff 100 and newTop 500; if that
            // is within the work area, Top becomes 500 and the bottom stays at 800.
            var diff = newHeight - Height;
            if (diff > 0)
            {
                var newTop = Top - diff;
                if (newTop < screen.WorkingArea.Top)
                {
                    Height = newHeight;
                    _bottomAnchored = false;
                }
                else
                {
                    Top -= diff;
                    Height = newHeight;
                    _bottomAnchored = true;
                }
                return;
            }

            // Shrinking keeps the bottom edge in place when anchored, otherwise the top; either
            // way anchoring is restored afterwards.
            if (_bottomAnchored)
            {
                var oldBottom = Top + Height;
                Height = newHeight;
                Top = oldBottom - newHeight;
            }
            else
            {
                Height = newHeight;
            }
            _bottomAnchored = true;
        }

        private void AdjustSize()
        {
            // The width is fixed at 490 scaled by the monitor ratio; the height is left as it is.
            var width = MonitorDpi.GetScaleRatioForWindow(this) * ALERTS_WIDTH;
            CommonGlobalWindowManager.MoveAndResizeWindow(this, null, null, width, ActualHeight);
        }
    }
}
