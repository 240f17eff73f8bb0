using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A main window of the client: it sees its window messages and tells when it is being dragged.
    /// </summary>
    public class RegularWindow : ThemedWindow
    {
        private const int SC_MASK = 0xFFF0;
        private const int SC_MINIMIZE = 0xF020;
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_RESTORE = 0xF120;

        public static readonly DependencyProperty CloseCommandBehaviorNameProperty = DependencyProperty.Register(
            "CloseCommandBehaviorName", typeof(string), typeof(RegularWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty DoubleClickCommandParameterProperty = DependencyProperty.Register(
            "DoubleClickCommandParameter", typeof(object), typeof(RegularWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty DockingStateProperty = DependencyProperty.Register(
            "DockingState", typeof(DockingState), typeof(RegularWindow), new PropertyMetadata(DockingState.Undocked));

        public static readonly DependencyProperty DockReferenceProperty = DependencyProperty.Register(
            "DockReference", typeof(object), typeof(RegularWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty ScreenMappingProperty = DependencyProperty.Register(
            "ScreenMapping", typeof(object), typeof(RegularWindow), new PropertyMetadata(null));

        private bool _isDragging;

        public RegularWindow()
        {
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand,
                (s, e) => ExecuteCloseWindowCommand(s, e), (s, e) => e.CanExecute = true));
        }

        public event EventHandler<IsDraggingChangedEventArgs> IsDraggingChanged;

        /// <summary>
        /// Raised before a minimize, maximize or restore takes effect.
        /// </summary>
        public event EventHandler<WindowStateChangingEventArgs> WindowStateChanging;

        /// <summary>
        /// The name under which the window's close command is known.
        /// </summary>
        public string CloseCommandBehaviorName
        {
            get { return (string)GetValue(CloseCommandBehaviorNameProperty); }
            set { SetValue(CloseCommandBehaviorNameProperty, value); }
        }

        public object DoubleClickCommandParameter
        {
            get { return GetValue(DoubleClickCommandParameterProperty); }
            set { SetValue(DoubleClickCommandParameterProperty, value); }
        }

        public DockingState DockingState
        {
            get { return (DockingState)GetValue(DockingStateProperty); }
            set { SetValue(DockingStateProperty, value); }
        }

        public object DockReference
        {
            get { return GetValue(DockReferenceProperty); }
            set { SetValue(DockReferenceProperty, value); }
        }

        public object ScreenMapping
        {
            get { return GetValue(ScreenMappingProperty); }
            set { SetValue(ScreenMappingProperty, value); }
        }

        public bool IsDragging
        {
            get => _isDragging;
            private set
            {
                if (_isDragging != value)
                {
                    _isDragging = value;
                    OnIsDraggingChanged(value);
                }
            }
        }

        protected virtual void OnIsDraggingChanged(bool isDragging)
        {
            IsDraggingChanged?.Invoke(this, new IsDraggingChangedEventArgs(isDragging));
        }

        /// <summary>
        /// Runs when the window's close command (<see cref="SystemCommands.CloseWindowCommand"/>) executes.
        /// </summary>
        protected virtual void ExecuteCloseWindowCommand(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == (int)WindowMessage.SYSCOMMAND)
            {
                switch (wParam.ToInt32() & SC_MASK)
                {
                    case SC_MINIMIZE:
                        WindowStateChanging?.Invoke(this, new WindowStateChangingEventArgs(WindowState.Minimized));
                        break;
                    case SC_MAXIMIZE:
                        WindowStateChanging?.Invoke(this, new WindowStateChangingEventArgs(WindowState.Maximized));
                        break;
                    case SC_RESTORE:
                        WindowStateChanging?.Invoke(this, new WindowStateChangingEventArgs(WindowState.Normal));
                        break;
                }
            }
            return OnWindowMessage(hwnd, (WindowMessage)msg, wParam, lParam, ref handled);
        }

        protected virtual IntPtr OnWindowMessage(IntPtr hwnd, WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        public static readonly DependencyProperty IsWindowClosableProperty = DependencyProperty.Register(
            "IsWindowClosable", typeof(bool), typeof(RegularWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsWindowMinimizableProperty = DependencyProperty.Register(
            "IsWindowMinimizable", typeof(bool), typeof(RegularWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsWindowMaximizableProperty = DependencyProperty.Register(
            "IsWindowMaximizable", typeof(bool), typeof(RegularWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsWindowRestorableProperty = DependencyProperty.Register(
            "IsWindowRestorable", typeof(bool), typeof(RegularWindow), new PropertyMetadata(true));

        /// <summary>
        /// Whether the caption offers closing the window.
        /// </summary>
        public bool IsWindowClosable
        {
            get { return (bool)GetValue(IsWindowClosableProperty); }
            set { SetValue(IsWindowClosableProperty, value); }
        }

        public bool IsWindowMinimizable
        {
            get { return (bool)GetValue(IsWindowMinimizableProperty); }
            set { SetValue(IsWindowMinimizableProperty, value); }
        }

        public bool IsWindowMaximizable
        {
            get { return (bool)GetValue(IsWindowMaximizableProperty); }
            set { SetValue(IsWindowMaximizableProperty, value); }
        }

        public bool IsWindowRestorable
        {
            get { return (bool)GetValue(IsWindowRestorableProperty); }
            set { SetValue(IsWindowRestorableProperty, value); }
        }

        protected void MaximizeWindow()
        {
            SystemCommands.MaximizeWindow(this);
        }

        protected void RestoreWindow()
        {
            SystemCommands.RestoreWindow(this);
        }

        /// <summary>
        /// Called when the screens change; true when the window dealt with it and the default
        /// processing is not wanted. A maximized window fills its screen again by itself.
        /// </summary>
        protected virtual bool HandleDisplayChangeForSharedDisplay()
        {
            return false;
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
