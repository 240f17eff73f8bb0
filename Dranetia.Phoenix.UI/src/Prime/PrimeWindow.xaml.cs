/*
 * Top-level window that hosts a PrimeView, takes its behaviour from a PrimeWindowViewModel data
 * context and implements the ICanDockPrime docking contract. The constructor reparents the view
 * into the root decorator and wires the closing, data-context and window-state handlers. Close
 * requests are routed through the view model's exit prompt unless AllowClose is already set, while
 * RemovePrime detaches the view and closes the window without prompting. Location changes reach
 * the view model only after Loaded and outside a minimize. The non-client hit test turns every
 * horizontal or corner resize edge into a plain border, so only vertical resizing remains.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Prime
{
    /// <summary>
    /// Interaction logic for PrimeWindow.xaml
    /// </summary>
    public partial class PrimeWindow : RegularWindow, ICanDockPrime, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// Stays true until Window_Loaded, so location changes raised while the window is first
        /// created are not reported to the view model.
        /// </summary>
        bool _initializing = true;
        private ITopWindowKeyUpDownHelper KeyUpDownHelper { get; set; }

        /// <summary>
        /// Set by WindowStateChanging before the minimize animation and cleared by StateChanged
        /// once the window is minimized, so moves caused by minimizing are not reported.
        /// </summary>
        private bool _isWindowMinimizing;
        /// <summary>
        /// When false, the next Closing event is cancelled and turned into an exit prompt; it is
        /// set to true before prompting so a close started from that prompt passes through.
        /// </summary>
        public bool AllowClose;

        /// <summary>
        /// Initializes a new <see cref="PrimeWindow"/>.
        /// </summary>
        public PrimeWindow(PrimeView primeView)
        {
            AllowClose = false;
            // Runs once the native window handle has been created, which is when SourceInitialized
            // fires.
            SourceInitialized += (sender, e) => (sender as Window).SetWindowOptions(false, true);
            InitializeComponent();
            // A WPF element can have only one logical parent, so the view is taken out of a
            // leftover Decorator before it is placed in root; only Decorator parents are detached
            // here.
            if (primeView.Parent != null)
            {
                Log.Warn("PrimeView still has a parent...fixing");
                var parent = primeView.Parent as System.Windows.Controls.Decorator;
                if (parent != null)
                {
                    parent.Child = null;
                }
            }
            root.Child = primeView;

            Closing += PrimeWindow_Closing;
            DataContextChanged += PrimeWindow_DataContextChanged;
            WindowStateChanging += PrimeWindow_WindowStateChanging;
            StateChanged += PrimeWindow_StateChanged;

            // Key bindings are made here for whatever DataContext exists now, and again in
            // PrimeWindow_DataContextChanged each time a non-null context arrives.
            KeyBindingCommandUtil.BindAll(DataContext, this);
        }

        /// <summary>
        /// Clears the minimizing flag once the window has reached the minimized state.
        /// </summary>
        private void PrimeWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                _isWindowMinimizing = false;
            }
        }

        /// <summary>
        /// This event event fires before the minimize animation so we can record the fact that we are minimizing
        /// and skip recording the window location after it stops moving.
        /// </summary>
        private void PrimeWindow_WindowStateChanging(object sender, WindowStateChangingEventArgs e)
        {
            if (e.NewWindowState == WindowState.Minimized)
            {
                _isWindowMinimizing = true;
            }
        }

        private void PrimeWindow_DataContextChanged(
            object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }

            KeyBindingCommandUtil.BindAll(DataContext, this);
        }

        /// <summary>
        /// Handles the prime window being closed.
        /// </summary>
        private void PrimeWindow_Closing(object sender, CancelEventArgs e)
        {
            // The first close attempt is cancelled and replaced by the view model's exit prompt;
            // AllowClose is set first so a Close call made from the prompt is not intercepted
            // again. Without a view model the close goes ahead.
            if (!AllowClose && ViewModel != null)
            {
                e.Cancel = true;
                AllowClose = true;
                ViewModel.PromptToExitApplication(this);
            }
        }

        /// <summary>
        /// Sets AllowClose before prompting, so if the prompt closes the window,
        /// PrimeWindow_Closing lets it through and the prompt is shown once rather than twice.
        /// </summary>
        protected override void ExecuteCloseWindowCommand(object target, ExecutedRoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                AllowClose = true;
                ViewModel.PromptToExitApplication(this);
            }
        }

        /// <summary>
        /// Hard cast: a DataContext of any other type throws InvalidCastException, while a null
        /// context yields null.
        /// </summary>
        private PrimeWindowViewModel ViewModel => (PrimeWindowViewModel)DataContext;

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Moves during initial creation and during the minimize animation are ignored; other
            // moves are passed to WindowMoved.
            if(!_initializing && !_isWindowMinimizing)
            { 
                if (ViewModel != null && ViewModel.PrimeDockManager.PrimeCurrentWindow != null)
                {
                    ViewModel.WindowMoved(this);
                }
            }
        }

        /// <summary>
        /// Acts only if the given view is the one hosted here; the view model is cleaned up and
        /// AllowClose is set before Close, so no exit prompt appears. Returns false and changes
        /// nothing for any other view.
        /// </summary>
        public bool RemovePrime(PrimeView primeView)
        {
            if (root.Child == primeView)
            {
                IsUserControlledClose = true;
                root.Child = null;
                AllowClose = true;
                ViewModel?.Cleanup();
                Close();
                return true;
            }
            return false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // From here on, location changes are reported to the view model. The window width
            // comes from the saved setting, while the current height is kept.
            _initializing = false;
            KeyUpDownHelper = new TopWindowKeyUpDownHelper();
            KeyUpDownHelper.RegisterWindow(this);
            // Set the window position
            this.MoveAndResizeWindow(width: Settings.Default.PrimeWindowWidth, height: ActualHeight);
        }

        public PrimeDockPosition PrimeDockPosition { get; set; }

        #region Hit test / nc hit test functions

        protected override IntPtr OnWindowMessage(
            IntPtr hwnd,
            WindowMessage msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            // Only WM_NCHITTEST is handled; returning zero with handled left unchanged lets
            // default processing continue for every other message.
            if (msg == WindowMessage.WM_NCHITTEST)
            {
                return OnNcHitTest(hwnd, wParam, lParam, ref handled);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs the themed hit-test algorithm on the parent window.
        /// </summary>
        protected virtual IntPtr OnNcHitTest(
            IntPtr hwnd,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            // The lParam coordinates and the window rectangle are in device pixels, so both are
            // converted to logical units before the themed hit test compares them with the
            // chrome's resize borders.
            WindowChrome chrome = WindowChrome.GetWindowChrome(this);

            Point pt = new Point(Win32.GetXFromLParam(lParam), Win32.GetYFromLParam(lParam));
            RECT windowRect = Win32.GetWindowRect(hwnd);
            Rect r = new Rect(windowRect.Left, windowRect.Top, windowRect.Width, windowRect.Height);
            HT result = ThemedWindow.HitTestNca(
                chrome,
                DpiHelper.DeviceRectToLogical(r),
                DpiHelper.DevicePixelsToLogical(pt));

            // Do not allow horizontal resizing of the window
            switch (result)
            {
                // Corner and left/right edges become HT.BORDER, a border that does not resize, and
                // handled is set so Windows uses this answer. Top and bottom edges pass through
                // with handled left unchanged, so vertical resizing still works.
                case HT.TOPLEFT:
                case HT.TOPRIGHT:
                case HT.BOTTOMLEFT:
                case HT.BOTTOMRIGHT:
                case HT.LEFT:
                case HT.RIGHT:
                    result = HT.BORDER;
                    handled = true;
                    break;
            }

            return (IntPtr)result;
        }
        #endregion

        #region IPrimeView

        /// <summary>
        ///     Cleans up the view model.
        /// </summary>
        public void Cleanup()
        {
            // RemovePrime also cleans up the view model before closing the window.
            ViewModel?.Cleanup();
        }

        #endregion

        /// <summary>
        /// The explicit implementations map the docking contract onto Window.Activate and
        /// Window.Left.
        /// </summary>
        bool ICanDockPrime.Activate()
        {
            return Activate();
        }

        double ICanDockPrime.Left
        {
            get { return Left; }
            set { Left = value; }
        }
    }

}
