/*
 * Hosts a tab container in a WPF window and keeps the window's size, state and caption buttons in
 * line with its TabWindowViewModel: full-screen tab mode, shared display mode, a PrimeView docked
 * on the left or right edge, and session lock and unlock. Window_Loaded registers the window with
 * the view model and the messenger under MessengerToken, applies ShowMaximized or ShowMinimized,
 * and runs HandleFullScreenTabMode; OnClosed undoes those registrations. Full-screen changes reach
 * HandleFullScreenTabMode from the XAML watcher. Window_StateChanged turns full-screen mode off
 * when the window stops being maximized, and a timed deadline plus a suppression flag keep these
 * two paths from setting each other off. IsTabWindowReady on the tab container view model is set
 * once the window is loaded, not minimized and, for MoveWindowHelper windows, after
 * MoveWindowHelperCompleted.
 */
using System;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using Dranetia.Phoenix.Common.Messages;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.CollabTab;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Core.Behaviors;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Interaction logic for Tab.xaml
    /// </summary>
    public partial class TabWindow
        : RegularWindow, ICanDockPrime, ILayer, ITabWindow, IMessengerToken, IBindingWatcherCallback, IMoveWindowHelperCallback
    {
        #region Constants
        /// <summary>
        /// Used in both PlacePrime and RemovePrime. Docking adds the prime width plus this value,
        /// so a 300 wide prime grows the window by 295.
        /// </summary>
        private const double WIDTH_OFFSET_WHEN_PRIME_DOCKED = -5;
        /// <summary>
        /// Extra shift of Left when docking on the left. At zero, the window moves left by exactly
        /// the width it gains.
        /// </summary>
        private const double LEFT_OFFSET_WHEN_DOCKING_PRIME_LEFT = 0;
        private const double IGNORE_WINDOW_STATE_CHANGE_DELAY_MS = 1000;
        #endregion
        #region Instance Variables
        private AdornerLayer _adornerLayer;
        private DockIndicatorAdorner _primeDockIndicatorAdorner;
        /// <summary>
        /// One drag-drop manager shared by every TabWindow. It is resolved on the first drag event,
        /// not when the class loads.
        /// </summary>
        private static readonly Lazy<IDragDropManager> _dragDropManagerProvider
            = new Lazy<IDragDropManager>(() => CommonViewModelLocator.Resolve<IDragDropManager>());
        private ITopWindowKeyUpDownHelper keyUpDownHelper;
        /// <summary>
        /// The window state saved on entering full-screen tab mode, so that leaving the mode can
        /// return to maximized or normal. Window_Loaded also seeds it.
        /// </summary>
        private WindowState _previousWindowState;
        /// <summary>
        /// Written on session lock and read back on unlock.
        /// </summary>
        private WindowState _unlockRestoreWindowState;
        /// <summary>
        /// Window_StateChanged ignores state changes until this UTC time. HandleFullScreenTabMode
        /// moves it one second ahead so its own maximize or restore is not read as the user leaving
        /// full-screen mode.
        /// </summary>
        private DateTime _ignoreWindowStateChangesUntil = DateTime.UtcNow;
        /// <summary>
        /// Set while Window_StateChanged writes IsFullScreenTabMode to the view model, so the
        /// watcher callback does not re-run HandleFullScreenTabMode.
        /// </summary>
        private bool _ignoreIsFullScreenTabModeChanges;
        private readonly UnderlayWindowProxy _underlayWindowProxy;
        private readonly string _memoryManagerRegistrationKey;
        /// <summary>
        /// The last monitor number seen by Window_LocationChanged. It is null before the first move
        /// or when no monitor config was found.
        /// </summary>
        private int? _currentMonitorNumber;
        /// <summary>
        /// Starts true and blocks UpdateIsWindowReady. Window_Loaded clears it for ordinary
        /// windows, and MoveWindowHelperCompleted clears it for MoveWindowHelper windows.
        /// </summary>
        private bool _waitingForMoveWindowHelper = true;
        #endregion
        public CellCallUpDialog CellCallUpDialog { get; } = new CellCallUpDialog();
        public TabWindow()
        {
            // Both flags are set before InitializeComponent, so any values assigned in XAML
            // replace these defaults.
            ShowMaximized = false;
            ShowMinimized = false;
            InitializeComponent();

            // Runs after InitializeComponent, so it binds against whatever DataContext exists at
            // that point.
            KeyBindingCommandUtil.BindAll(DataContext, this);

            CloseReason = TabWindowCloseReason.OTHER;

            _underlayWindowProxy = new UnderlayWindowProxy(this);

            // The returned key is kept so the finalizer can unregister this same registration.
            _memoryManagerRegistrationKey = MemoryManager.INSTANCE.Register(this);

            // Only CloseWindowMessage instances sent with this window's token reach this handler.
            Messenger.Default.Register<CloseWindowMessage>(this, MessengerToken, CloseWindowMessageReceived);

            // SystemEvents is static, so this subscription keeps the window referenced until
            // OnClosed removes it.
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
        }

        /// <summary>
        /// Runs on the finalizer thread and releases the MemoryManager registration made in the
        /// constructor.
        /// </summary>
        ~TabWindow()
        {
            MemoryManager.INSTANCE.Unregister(_memoryManagerRegistrationKey);
        }

        public IntPtr UnderlayWindowHandle => _underlayWindowProxy.UnderlayWindowHandle;

        public Task<IntPtr> UnderlayProcessStarted => _underlayWindowProxy.UnderlayProcssStarted;

        /// <summary>
        /// Filters a few window messages by mode, then always passes the message and the handled
        /// flag to the base class.
        /// </summary>
        protected override IntPtr OnWindowMessage(IntPtr hwnd, WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (IsFullScreenTabMode)
            {
                switch (msg)
                {
                    // In full-screen tab mode, a double-click on the non-client area is swallowed,
                    // so it cannot change the window state.
                    case WindowMessage.NCLBUTTONDBLCLK:
                        handled = true;
                        break;
                    case WindowMessage.GETMINMAXINFO:
                        // Marked as not handled, so the base handler still sees the message after
                        // the min/max info has been written.
                        Dranetia.Phoenix.Common.Components.ThemedWindow.WmGetMinMaxInfo(hwnd, lParam);
                        break;
                    case WindowMessage.DISPLAYCHANGE:
                        // The handled flag is whatever HandleDisplayChangeForSharedDisplay
                        // returns. The same applies outside full-screen mode.
                        handled = HandleDisplayChangeForSharedDisplay();
                        break;
                    case WindowMessage.SYSCOMMAND:
                        // Masks off the low four bits of the system-command word and swallows this
                        // one command, but only while in full-screen tab mode.
                        if ((wParam.ToInt32() & 0xFFF0) == 0xF120)
                            handled = true;
                        break;
                }
            }
            else
            {
                switch (msg)
                {
                    case WindowMessage.GETMINMAXINFO:
                        Dranetia.Phoenix.Common.Components.ThemedWindow.WmGetMinMaxInfo(hwnd, lParam);
                        break;
                    case WindowMessage.DISPLAYCHANGE:
                        handled = HandleDisplayChangeForSharedDisplay();
                        break;
                }
            }

            return base.OnWindowMessage(hwnd, msg, wParam, lParam, ref handled);
        }

        protected override void OnIsDraggingChanged(bool isDragging)
        {
            // Clears this window's graphics, keyed by Id, both when a drag starts and when it
            // ends, before the base reacts.
            ViewModel.ClearGraphics(Id);
            base.OnIsDraggingChanged(isDragging);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            keyUpDownHelper = new TopWindowKeyUpDownHelper();
            keyUpDownHelper.RegisterWindow(this);
            Messenger.Default.Send(new TabWindowLoaded(this));
            // Read into a local on the UI thread, because the property reads a control's
            // DataContext, and only the Initialize call runs on the thread pool.
            var syncPlaybackBarViewModel = SyncPlaybackBarViewModel;
            Task.Run(() => syncPlaybackBarViewModel.Initialize(MessengerToken, false));

            if (DataContext is TabWindowViewModel viewModel)
            {
                viewModel.RegisterWindow(MessengerToken);
                // Shared display mode always opens maximized, whatever the caller set.
                if (viewModel.IsSharedDisplayMode) ShowMaximized = true;
            }

            // ShowMaximized wins over ShowMinimized. If neither flag applies, a state set directly
            // beforehand is kept, and only a warning is logged.
            if (ShowMaximized && WindowState != WindowState.Maximized)
            {
                WindowState = WindowState.Maximized;
            }
            else if(ShowMinimized && WindowState != WindowState.Minimized)
            {
                WindowState = WindowState.Minimized;
            }
            else
            {
                if (WindowState == WindowState.Maximized)
                {
                    Log.Warn($"{nameof(ShowMaximized)}=true should be used instead of WindowState=Maximized prior to the window being shown.");
                }

                if (WindowState == WindowState.Minimized)
                {
                    Log.Warn($"{nameof(ShowMinimized)}=true should be used instead of WindowState=Minimized prior to the window being shown.");
                }
            }

            // Seeds the saved state before HandleFullScreenTabMode. That method overwrites it
            // again if full-screen mode is already on.
            _previousWindowState = WindowState;
            HandleFullScreenTabMode();
            if (!MoveWindowHelper.GetIsMoveWindowHelperWindow(this))
            {
                // We won't have to wait for the MoveWindowHelper to finish since
                // this window is not one of the MoveWindowHelpers.
                _waitingForMoveWindowHelper = false;
                UpdateIsWindowReady();
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Assumes Window_Loaded ran first and created the helper; a second unload without a
            // load would find it null.
            keyUpDownHelper.UnregisterWindow(this);
            this.keyUpDownHelper = null;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The base close runs first. The later steps detach this window from static events,
            // the messenger, the view model and the underlay.
            base.OnClosed(e);

            SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;

            // unregister this from the messenger since it is now closed
            Messenger.Default.Unregister(this);

            // Let solution manager know this window is closed
            ViewModel?.UnregisterWindow(MessengerToken);

            // Close the UnderlayWindow (if it exists) AFTER this Window has closed.
            _underlayWindowProxy?.Dispose();
        }

        private void CloseWindowMessageReceived(CloseWindowMessage msg)
        {
            // The message may arrive on any thread, so Close is marshalled to this window's
            // Dispatcher. Any exception from Close is logged at debug level and dropped.
            DispatcherWrapper.Invoke(() =>
            {
                try
                {
                    Close();
                }
                catch (Exception exc)
                {
                    Log.DebugException(exc);
                }
            }, Dispatcher);
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason == SessionSwitchReason.SessionLock)
            {
                // On lock the current state is kept and the window minimized; an unlock
                // restores that kept state. Before the first lock the field holds the
                // WindowState default, Normal.
                _unlockRestoreWindowState = WindowState;
                WindowState = WindowState.Minimized;
            }
            else if (e.Reason == SessionSwitchReason.SessionUnlock)
                WindowState = _unlockRestoreWindowState;
        }

        public TabWindowViewModel ViewModel
        {
            get
            {
                // Every read goes through DispatchHelper.DispatchIfNeeded with this window's
                // Dispatcher. The result is null whenever DataContext is not a TabWindowViewModel,
                // and much of this class checks for that.
                return DispatchHelper.DispatchIfNeeded(Dispatcher,
                    () => DataContext as TabWindowViewModel);
            }
        }

        

        public void DisplayDockIndicator(PrimeDockPosition side)
        {
            // Each call creates a new adorner and stores it, so HideDockIndicator can remove the
            // last one shown.
            _adornerLayer = AdornerLayer.GetAdornerLayer(root);
            _primeDockIndicatorAdorner = new DockIndicatorAdorner(root, side);
            _adornerLayer.Add(_primeDockIndicatorAdorner);
        }

        public void HideDockIndicator()
        {
            // We can't store the adorner layer since new ones are
            // created each time we perform root.ApplyTemplate()
            _adornerLayer = AdornerLayer.GetAdornerLayer(root);

            if(_primeDockIndicatorAdorner != null)
            {
                _adornerLayer.Remove(_primeDockIndicatorAdorner);
                _primeDockIndicatorAdorner = null;
            }
        }

        #region public void PlacePrime(PrimeView primeView, PrimeDockPosition position)
        /// <summary>
        /// Sets the view as the placeholder's child, docks it to the requested edge, records the
        /// position on the view model and, unless maximized, widens the window.
        /// PrimeDockPosition.NONE throws ArgumentException.
        /// </summary>
        public void PlacePrime(PrimeView primeView, PrimeDockPosition position, bool doWindowRepositionLogic = true)
        {
            // The width is read before the view is reparented, and this value drives the move and
            // resize below.
            double width = primeView.ActualWidth;

            primePlaceholder.Child = primeView;

            if (position == PrimeDockPosition.LEFT)
            {
                DockPanel.SetDock(primePlaceholder, Dock.Left);
            }
            else if (position == PrimeDockPosition.RIGHT)
            {
                DockPanel.SetDock(primePlaceholder, Dock.Right);
            }
            else
            {
                throw new ArgumentException("PrimeDockPosition.NONE is an invalid value for this function.");
            }

            // update viewModel with the new position
            TabWindowViewModel viewModel = this.ViewModel;
            // With no view model the method returns early. The view stays placed, but the window
            // is not resized and the video and button refresh is skipped.
            if (viewModel == null)
            {
                Log.Warn("Couldn't place Prime. Probably because we are closing the window.");
                return;
            }
            viewModel.PrimeDockPosition = position;

            if (doWindowRepositionLogic && WindowState != WindowState.Maximized)
            {
                // display prime hanging off the side of the app if there is not enough
                // room for both prime and the app to be displayed without modifying
                // the app width.  Only do this when doWindowRepositionLogic is true
                // which is at the time the window is created.  If doWindowRepositionLogic
                // was false, the window is being revived from switching between full screen
                // tab and regular mode and we do not want to resize the window position.
                if (position == PrimeDockPosition.LEFT)
                {
                    // Example: Left 500 and prime width 300 give 500 - (300 - 5 + 0) = 205.
                    Left = Left - (width + WIDTH_OFFSET_WHEN_PRIME_DOCKED + LEFT_OFFSET_WHEN_DOCKING_PRIME_LEFT);
                }


                // Example: Width 1000 plus prime 300 minus 5 gives 1295. On a screen whose working
                // area is 1280 wide, the clamp below lowers it to 1280.
                double newWidth = Width + width + WIDTH_OFFSET_WHEN_PRIME_DOCKED;

                var screen = GetScreen()?.Screen;
                if (screen != null)
                {
                    if (newWidth > screen.WorkingArea.Width)
                    {
                        newWidth = screen.WorkingArea.Width;
                    }
                }

                Width = newWidth;
            }


            PrimeDockPositionChanged();
        }
        #endregion
        
        #region public void RemovePrime(PrimeView primeView)
        /// <summary>
        /// Returns false and changes nothing when the given view is not the docked child. Otherwise
        /// it shrinks the window, clears the child, resets the position to NONE and refreshes
        /// videos and buttons.
        /// </summary>
        public bool RemovePrime(PrimeView primeView)
        {
            if (primePlaceholder.Child == primeView)
            {
                // Zero actual widths mean layout has not measured one of them. The resize is then
                // skipped, and it is also skipped when the result would not be positive.
                if (ActualWidth > 0 && primeView.ActualWidth > 0)
                {
                    // Example: ActualWidth 1295 and prime 300 give 1295 - 300 - 5 = 990.
                    double desiredWidth = ActualWidth - primeView.ActualWidth + WIDTH_OFFSET_WHEN_PRIME_DOCKED;
                    if (desiredWidth > 0)
                    {
                        Width = desiredWidth;
                    }
                }

                primePlaceholder.Child = null;
                
                if(this.ViewModel != null)
                { 
                    this.ViewModel.PrimeDockPosition = PrimeDockPosition.NONE;
                }

                PrimeDockPositionChanged();

                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region public object MessengerToken

        /// <summary>
        /// This Token allows us to differentiate any messages so that we don't invoke the same
        /// method over and over like we did previously (multiple tabs were issuing commands to
        /// themselves and the currently selected tab).
        /// </summary>
        public object MessengerToken
        {
            // The hash code is boxed, so the token compares by value. Id returns the same number.
            get { return this.GetHashCode(); }
        }

        #endregion
        #region public int Id
        /// <summary>
        /// This will be the same as Messenger Token, it was added to support ICanDockPrime
        /// in the future it may change so just use this method
        /// rather than assume it will always be the same as messenger token.
        /// </summary>
        public int Id
        {
            get { return this.GetHashCode(); }
        }
        #endregion

        Window ILayer.Window => this;

        public ContentControl DockableWindowContent => dockableWindowContent;

        private void HandleSelectedTabChangedEvent(object sender, RoutedEventArgs e)
        {
            // When OriginalSource is not a TabViewModel, null is passed and the playback bar's
            // current tab is cleared.
            UpdateWhenSelectedTabChanges((e.OriginalSource as TabViewModel));
        }

        public void UpdateWhenSelectedTabChanges(TabViewModelBase tabViewModel)
        {
            // A TabViewModelBase that is not a TabViewModel sets the current tab to null.
            SyncPlaybackBarViewModel.CurrentTabViewModel = tabViewModel as TabViewModel;
        }

        #region Private Helper Methods

        public TabWindowCloseReason CloseReason { get; set; }

        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        public void CloseWindow()
        {
            // Does nothing when the close command cannot execute. Otherwise the reason and the
            // user-close flag are set before the close is requested.
            if (SystemCommands.CloseWindowCommand.CanExecute(null, this))
            {
                CloseReason = TabWindowCloseReason.TAB_CLOSE_BUTTON;
                IsUserControlledClose = true;
                SystemCommands.CloseWindow(this);
            }
        }

        private void CloseApplicationButton_Click(object sender, RoutedEventArgs e)
        {
            if (
                System.Windows.SystemCommands.CloseWindowCommand.CanExecute(null, this))
            {
                CloseReason = TabWindowCloseReason.WINDOW_CLOSE_BUTTON;
                IsUserControlledClose = true;

                System.Windows.SystemCommands.CloseWindow(this);
            }
        }

        protected override void ExecuteCloseWindowCommand(object target, ExecutedRoutedEventArgs e)
        {
            // The reason depends only on the dock position, replacing any reason set earlier. No
            // view model gives OTHER, RIGHT gives WINDOW_CLOSE_BUTTON, and LEFT or NONE gives
            // TAB_CLOSE_BUTTON.
            switch (ViewModel?.PrimeDockPosition)
            {
                case null:
                    CloseReason = TabWindowCloseReason.OTHER;
                    break;
                case PrimeDockPosition.RIGHT:
                    CloseReason = TabWindowCloseReason.WINDOW_CLOSE_BUTTON;
                    break;
                default:
                    CloseReason = TabWindowCloseReason.TAB_CLOSE_BUTTON;
                    break;
            }

            base.ExecuteCloseWindowCommand(target, e);
        }


        #endregion

        #region Undock and Dock Buttons

        /// <summary>
        /// PrimeDockPosition exists so the xaml can bind to it.
        /// </summary>
        #region public PrimeDockPosition PrimeDockPosition
        public PrimeDockPosition PrimeDockPosition
        {
            get
            {
                // See Xaml which is binding to this property

                if (ViewModel != null)
                {
                    // Without a view model the getter reports NONE, and the setter only refreshes
                    // the caption buttons.
                    return ViewModel.PrimeDockPosition;
                }
                return PrimeDockPosition.NONE;
            }
            set
            {
                if (ViewModel != null)
                {
                    ViewModel.PrimeDockPosition = value;
                }

                // Just in case the window buttons need updated
                HandleWindowButtons();
            }
        }
        #endregion


        #endregion

        #region public SyncPlaybackBarViewModel SyncPlaybackBarViewModel
        /// <summary>
        /// Null when the playback bar's DataContext is some other type.
        /// </summary>
        public SyncPlaybackBarViewModel SyncPlaybackBarViewModel => syncPlaybackBar.DataContext as SyncPlaybackBarViewModel;
        #endregion
        /// <summary>
        /// Note: This should be false when starting up / creating the window
        /// </summary>
        #region public bool ShowMaximized
        public bool ShowMaximized { get; set; }
        #endregion

        /// <summary>
        /// Note: This should be false when starting up / creating the window
        /// </summary>
        #region public bool ShowMinimized
        public bool ShowMinimized { get; set; }
        #endregion

        /// <summary>
        /// See if the IsFullScreenTabMode changed
        /// </summary>
        #region public void BindingToWatchChanged(object sender, DependencyPropertyChangedEventArgs e)
        public void BindingToWatchChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only changes from the full-screen watcher count. They are ignored while
            // Window_StateChanged is itself switching the mode off.
            if (sender == isFullScreenTabModeWatcherBehavior && !this._ignoreIsFullScreenTabModeChanges)
            {
                // See xaml behavior called isFullScreenTabModeWatcherBehavior
                HandleFullScreenTabMode();
            }
        }
        #endregion

        #region private void HandleFullScreenTabMode()
        private void HandleFullScreenTabMode()
        {
            Log.DebugFormat3("\"{0}\": IsFullScreenTabMode={1}, previousWindowState={2}", Title, IsFullScreenTabMode, _previousWindowState);
            // The deadline moves forward even when the view model is null and nothing else
            // happens.
            this._ignoreWindowStateChangesUntil = DateTime.UtcNow.AddMilliseconds(IGNORE_WINDOW_STATE_CHANGE_DELAY_MS);

            if (ViewModel != null)
            {
                if (IsFullScreenTabMode)
                {
                    // Saves the state before maximizing. For example, a window that was Normal
                    // when full-screen mode started is restored when the mode ends, and a
                    // maximized one stays maximized.
                    _previousWindowState = WindowState;
                    HandleWindowButtons();
                    MaximizeWindow();
                    // Focus is taken after maximizing, so the full-screen window gets keyboard
                    // input.
                    Focus();
                }
                else
                {
                    RestoreWindowButtons();

                    if (_previousWindowState == WindowState.Maximized)
                    {
                        MaximizeWindow();
                    }
                    else
                    {
                        RestoreWindow();
                    }
                }
            }
        }
        #endregion
        #region private void RestoreWindowButtons()
        /// <summary>
        /// Same as HandleWindowButtons, which reads the current mode. Called once full-screen mode
        /// is off, it re-enables the buttons.
        /// </summary>
        private void RestoreWindowButtons()
        {
            // Enable the window buttons
            HandleWindowButtons();
        }
        #endregion
        #region private void HandleWindowButtons()
        private void HandleWindowButtons()
        {
            bool isfullScreenTabMode = IsFullScreenTabMode;
            bool isSharedDisplayMode = (DataContext as TabWindowViewModel)?.IsSharedDisplayMode ?? false;
            // Only a RIGHT dock counts here. LEFT is treated like no dock.
            bool isPrimeDocked = PrimeDockPosition == PrimeDockPosition.RIGHT;

            bool maximizeOrFullScreen = isfullScreenTabMode || isSharedDisplayMode;

            // Example: full-screen with prime docked right gives maximizeOrFullScreen true,
            // closable true and the other three buttons false. Shared display alone makes all four
            // false.
            IsWindowClosable = !maximizeOrFullScreen || (isfullScreenTabMode && isPrimeDocked);
            IsWindowMinimizable = !maximizeOrFullScreen;
            IsWindowMaximizable = !maximizeOrFullScreen;
            IsWindowRestorable = !maximizeOrFullScreen;
        }
        #endregion


        #region private void Window_StateChanged(object sender, System.EventArgs e)
        [SuppressMessage("StyleCop.CSharp.DocumentationRules",
            "SA1650:ElementDocumentationMustBeSpelledCorrectly",
            Justification = "Binds the changing state of the window to the view model.")]
        private void Window_StateChanged(object sender, System.EventArgs e)
        {
            if(ViewModel != null)
            {
                // Checked on every state change, so a window minimized at load becomes ready once
                // it is shown.
                UpdateIsWindowReady();
                // After the one-second deadline, any move out of the maximized state while in
                // full-screen mode, such as a minimize or restore, turns full-screen mode off in
                // the view model.
                if (DateTime.UtcNow > this._ignoreWindowStateChangesUntil && IsFullScreenTabMode && WindowState != WindowState.Maximized)
                {
                    _ignoreIsFullScreenTabModeChanges = true;
                    try
                    {
                        // The finally block clears the suppression flag even if the assignment or
                        // the button refresh throws.
                        ViewModel.IsFullScreenTabMode = false;
                        RestoreWindowButtons();
                        // Asks WPF to re-query CanExecute, so command-bound controls pick up the
                        // mode change.
                        CommandManager.InvalidateRequerySuggested();
                    }
                    finally
                    {
                        _ignoreIsFullScreenTabModeChanges = false;
                    }
                }
            }
        }
        #endregion

        public void Window_LocationChanged(object sender, System.EventArgs e)
        {
            // We will not need to care about moving a window to another monitor if we are in the middle of dragging.
            if (IsDragging) return;

            var activeTabViewModel = (DataContext as TabWindowViewModel)?.ActiveTabViewModel as TabViewModel;
            // Null when there is no active TabViewModel, no local monitor service, or no config
            // for this window. A change to or from null counts as a move.
            int? monitorNumber = activeTabViewModel?.GetLocalMonitorService()?.GetMonitorConfigForWindow(this)?.MonitorNumber;

            // We will only send a message when we actually move to a different monitor.
            if (monitorNumber != _currentMonitorNumber)
            {
                // The message is sent only once the window and the active tab have finished
                // loading.
                if (IsLoaded && activeTabViewModel?.IsFinishedLoading == true)
                {
                    Messenger.Default.Send(new UpdateMonitorsLayoutMessage());
                }
                // Updated even when no message was sent, so a monitor change made during loading
                // is not reported later.
                _currentMonitorNumber = monitorNumber;
            }
        }

        /// <summary>
        /// See if the tab window is currently full screen or not
        /// </summary>
        #region public bool IsFullScreenTabMode
        public bool IsFullScreenTabMode
        {
            get
            {
                // False whenever there is no view model.
                return this.ViewModel != null && this.ViewModel.IsFullScreenTabMode;
            }
        }
        #endregion

        #region void Window_DragEnter(object sender, DragEventArgs e)
        private void Window_DragEnter(object sender, DragEventArgs e)
        {
            // Both handlers pass this window and the event args to the shared manager.
            _dragDropManagerProvider.Value.HandleDragEnter(this, e);
        }
        #endregion

        #region void Window_Drop(object sender, DragEventArgs e)
        private void Window_Drop(object sender, DragEventArgs e)
        {
            _dragDropManagerProvider.Value.HandleDrop(this, e);
        }
        #endregion

        #region TabWindow_OnCollabTabChanged(object sender, CollabTabChangedArgs args)
        // Synchronizes user selections across client endpoints through the delivery of collab tab change events
        private void TabWindow_OnCollabTabChanged(object sender, CollabTabChangedArgs args)
        {
            // Passes false. Nothing happens when there is no playback bar view model or no current
            // tab.
            SyncPlaybackBarViewModel?.CurrentTabViewModel?.ProcessSendCollabTabNotification(false);
        }
        #endregion


        #region public void MoveWindowHelperCompleted()
        /// <summary>
        /// Called back for MoveWindowHelper windows. It lifts the wait set at construction and
        /// re-checks readiness.
        /// </summary>
        public void MoveWindowHelperCompleted()
        {
            _waitingForMoveWindowHelper = false;
            UpdateIsWindowReady();
        }
        #endregion

        #region private void UpdateIsWindowReady()
        private void UpdateIsWindowReady()
        {
            // All conditions must hold, and the flag is only ever set to true here, never back to
            // false. Three callers reach this method: Window_Loaded, Window_StateChanged and
            // MoveWindowHelperCompleted.
            if (IsLoaded &&
                !_waitingForMoveWindowHelper &&
                ViewModel != null &&
                ViewModel.TabCVM != null &&
                !ViewModel.TabCVM.IsTabWindowReady &&
                WindowState != WindowState.Minimized)
            {
                // Set IsTabWindowReady in the view model once the TabWindow is
                // loaded and the MoveWindowHelpers are positioned.
                ViewModel.TabCVM.IsTabWindowReady = true;
            }
        }
        #endregion

        #region public override string ToString()
        public override string ToString()
        {
            try
            {
                // Example output: "Main": (100.0,50.0) 800.0x600.0 Normal.
                return $"\"{Title}\": ({Left:F1},{Top:F1}) {Width:F1}x{Height:F1} {WindowState}";
            }
            catch (Exception exc)
            {
                // Errors from reading the window's properties, such as access from another thread,
                // are logged, and the base string is returned instead.
                Log.DebugException(exc);
            }

            return base.ToString();
        }
        #endregion
        #region public ScreenWrapper GetScreen()
        public ScreenWrapper GetScreen()
        {
            // PlacePrime uses this to clamp its new width to the screen's working area.
            return this.GetScreenWrapper();
        }
        #endregion

        #region private TabContainerViewModelBase GetTabContainerViewModel()

        private TabContainerViewModelBase GetTabContainerViewModel()
        {
            return TabExtensions.GetTabContainerViewModel(this);
        }

        #endregion

        #region public TabViewModelBase AddTab(IList<ISerDataSource> serDataSources, ISerCellGridDefinition layout, TabCellsPlaybackState playbackState = null)

        /// <summary>
        /// Calls the identically named method on our DataContext.
        /// </summary>
        public TabViewModelBase AddTab(IList<ISerDataSource> serDataSources,
                                       ISerCellGridDefinition layout,
                                       TabCellsPlaybackState playbackState = null)
        {
            // Returns null when no tab container view model is found for this window.
            return GetTabContainerViewModel()?.AddTab(serDataSources, layout, playbackState);
        }
        #endregion

        #region public void SetSelectedTabViewModel (TabViewModelBase tvm)
        /// <summary>
        /// Calls the identically named method on our DataContext.
        /// </summary>
        public void SetSelectedTabViewModel(TabViewModelBase tvm)
        {
            var tabContainerViewModel = GetTabContainerViewModel();
            // Does nothing when no tab container view model is found.
            if (tabContainerViewModel != null)
            {
                tabContainerViewModel.SelectedTabViewModel = tvm;
            }
        }
        #endregion
        #region private void PrimeDockPositionChanged()
        private void PrimeDockPositionChanged()
        {
            // ScaleAttached video does not update correctly when the Prime dock position
            // changes.  Calling UpdateVideoPositions snaps the videos to the proper scale.
            Dranetia.Phoenix.UI.Tucson.Extensions.WindowExtensions.UpdateVideoPositions(this);

            // Recomputes the caption buttons, because whether the window can close in full-screen
            // mode depends on the dock position.
            HandleWindowButtons();
        }
        #endregion
    }
}
