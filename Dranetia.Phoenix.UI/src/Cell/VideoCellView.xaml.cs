/*
 * Hosts a video control and two plugin windows in a WPF cell. It forwards throttled mouse movement
 * to its view model and tears down its resources when it unloads without a live view model.
 * Mouse-move observation starts on MouseEnter of the video control and stops on MouseLeave. Those
 * handlers are attached in OnLoaded and detached in OnUnloaded. The pixel-search flag is bound to
 * the view model and moves the hover controls between containers when it changes. A change to the
 * dock flag reorders the plugin dock panel. The view registers with MemoryManager in the
 * constructor, and the finalizer unregisters it with the returned key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class VideoCellView : VideoCellViewBase, IDisposable
    {
        #region Declarations

        /// <summary>
        /// Starts as the empty disposable, so disposing it before any MouseEnter does nothing.
        /// </summary>
        private IDisposable _mouseMoveSubscription = Disposable.Empty;
        /// <summary>
        /// Last screen position forwarded to the view model, used to drop samples in which the
        /// mouse has not moved.
        /// </summary>
        private Point _lastMouseMoveCoordinate;
        /// <summary>
        /// Key returned by the MemoryManager registration, kept so the finalizer removes the same
        /// entry.
        /// </summary>
        private readonly string _memoryManagerRegistrationKey;

        public static readonly DependencyProperty IsPixelSearchEnabledProperty = DependencyProperty.Register(nameof(IsPixelSearchEnabled),
            typeof(bool), typeof(VideoCellView), new FrameworkPropertyMetadata(false, IsPixelSearchEnabledPropertyChanged));

        public static readonly DependencyProperty IgnoreDockLocationProperty = DependencyProperty.Register(nameof(IgnoreDockLocation),
            typeof(bool?), typeof(VideoCellView), new FrameworkPropertyMetadata(null, IgnoreDockLocationPropertyChanged));

        public bool IsPixelSearchEnabled
        {
            get => (bool)GetValue(IsPixelSearchEnabledProperty);
            set => SetValue(IsPixelSearchEnabledProperty, value);
        }
        private static void IsPixelSearchEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VideoCellView)?.OnIsPixelSearchEnabledChanged();
        }

        public bool? IgnoreDockLocation
        {
            get => (bool?)GetValue(IgnoreDockLocationProperty);
            set => SetValue(IgnoreDockLocationProperty, value);
        }
        private static void IgnoreDockLocationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VideoCellView)?.OnIgnoreDockLocationChanged();
        }

        #endregion Declarations
        #region Constructor

        public VideoCellView()
        {
            InitializeComponent();
            CellCallUpDialogContainer = assignDataSourceContainer;
            // The binding path is relative to DataContext, so pixel-search state follows whichever
            // view model is assigned, and each change runs OnIsPixelSearchEnabledChanged.
            SetBinding(IsPixelSearchEnabledProperty, new Binding("PixelSearchViewModel.IsEnabled"));
            _memoryManagerRegistrationKey = MemoryManager.INSTANCE.Register(this);
        }
        ~VideoCellView()
        {
            MemoryManager.INSTANCE.Unregister(_memoryManagerRegistrationKey);
        }
        #endregion Constructor
        #region Private Methods

        private void videoControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Ends any earlier subscription first, so repeated MouseEnter without MouseLeave never
            // stacks subscriptions.
            _mouseMoveSubscription?.Dispose();
            SubscribeToMouseMove();
        }

        private void videoControl_MouseLeave(object sender, MouseEventArgs e)
        {
            _mouseMoveSubscription?.Dispose();
            // Resets to the empty disposable, so the field no longer refers to the ended
            // subscription.
            _mouseMoveSubscription = Disposable.Empty;
        }

        public void SubscribeToMouseMove()
        {
            // Observes MouseMove on the whole view. Sample passes at most the latest event per 33
            // ms window (about 30 per second) and emits on a timer thread. ObserveOnDispatcher
            // moves delivery back to the dispatcher of the subscribing thread, here the UI thread
            // running the MouseEnter handler, because PointToScreen and DataContext must be used
            // there.
            _mouseMoveSubscription = Observable
                .FromEventPattern<MouseEventArgs>(this, "MouseMove")
                .Sample(TimeSpan.FromMilliseconds(33))
                .ObserveOnDispatcher()
                .Subscribe(OnMouseMove);
        }

        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private void OnMouseMove(System.Reactive.EventPattern<MouseEventArgs> eventData)
        {
            // PointToScreen throws InvalidOperationException when the view is not attached to a
            // presentation source, for example when a sample arrives after the view left the
            // screen; such samples are dropped.
            try
            {
                var mouseCoordinate = PointToScreen(Mouse.GetPosition(this));
                // Two consecutive samples both at screen point (400, 300) forward only the first.
                if (_lastMouseMoveCoordinate == mouseCoordinate)
                {
                    return;
                }
                _lastMouseMoveCoordinate = mouseCoordinate;
                (DataContext as VideoCellViewModel)?.OnCellMouseMove(eventData.EventArgs);
            }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Supplies the overlay panel from the XAML, which the base class binds to the view model.
        /// </summary>
        protected internal override Tucson.Controls.IOverlayPanel OverlayPanel => _overlayPanel;

        #endregion Private Methods
        #region Protected Methods

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The base call runs the view-model hook-up in VideoCellViewBase before the handlers
            // are attached.
            base.OnLoaded(sender, e);
            videoControl.MouseEnter += videoControl_MouseEnter;
            videoControl.MouseLeave += videoControl_MouseLeave;
            // Assigns each plugin window's handle to its current value, so the setter runs again
            // on every load.
            pluginWindow.WindowHandle = pluginWindow.WindowHandle;
            pluginVideoWindow.WindowHandle = pluginVideoWindow.WindowHandle;
            DragHelper.SetIsDragSource(this, true);
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The base call detaches the overlay panel's view model before the event handlers are
            // removed.
            base.OnUnloaded(sender, e);
            videoControl.MouseEnter -= videoControl_MouseEnter;
            videoControl.MouseLeave -= videoControl_MouseLeave;
            try
            {
                DragHelper.SetIsDragSource(this, false);
            }
            catch (ArgumentException)
            {
                // CellView gets unloaded while being dragged, which will cause the IsDragSource disabling to go bad
                // This is only an issue because of the different event hierarchy Asset/CameraCell follows relative to most other views
            }

            // Disposes only when no live view model remains: none at all, the disconnected-item
            // placeholder WPF assigns to detached containers, or one that is cleaned up or being
            // cleaned up. In every other case the windows and subscription stay alive.
            if (ViewModel == null || ViewModel == BindingOperations.DisconnectedSource || ViewModel.IsCleanedUp || ViewModel.IsCleaningUp)
            {
                Dispose();
            }
        }

        #endregion Protected Methods

        private VideoCellViewModelBase ViewModel => DataContext as VideoCellViewModelBase;

        #region Private Methods

        /// <summary>
        /// Puts videoPlaceHolder at index 0 of the dock panel when the plugin view model says to
        /// ignore its dock location, and at index 1 otherwise.
        /// </summary>
        private void ArrangePanels()
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            var position = pluginDockPanel.Children.IndexOf(videoPlaceHolder);
            var newPosition = ((Cell.Plugin.ICanDockAPlugin)viewModel.PluginViewModel).IgnoreDockLocation ? 0 : 1;

            // For example, with the placeholder at 1 and the flag true, newPosition is 0, so it is
            // removed and reinserted at the front.
            if (position == newPosition)
                return;

            pluginDockPanel.Children.RemoveAt(position);
            pluginDockPanel.Children.Insert(newPosition, videoPlaceHolder);
        }

        /// <summary>
        /// For pixel search: If pixel search is enabled, move the cell controls from the bottom overlay bar to the right overlay bar, else reverse.
        /// </summary>
        private void OnIsPixelSearchEnabledChanged()
        {
            if (ViewModel == null) return;

            // Searches the visual tree, so nothing happens until a hover controls view has been
            // rendered.
            var controls = this.FindVisualChildren<CellHoverControlsView>().ToList();
            if (!controls.Any()) return;

            if (IsPixelSearchEnabled)
            {
                var controlsToMove = controls.First();
                // Tag keeps the original parent for the disable path, and a non-null Tag marks the
                // instance that was moved.
                controlsToMove.Tag = controlsToMove.Parent;
                // Detaches the controls first because a WPF element can have only one parent.
                controlsToMove.Parent.RemoveChild(controlsToMove);
                hoverControlsContainer.Child = controlsToMove;
            }
            else
            {
                try
                {
                    // Picks the instance moved on enable, identified by its saved parent in Tag.
                    var controlsToMove = controls.FirstOrDefault(hc => hc.Tag != null);
                    if (controlsToMove != null)
                    {
                        controlsToMove.Parent.RemoveChild(controlsToMove);
                        ((Panel)controlsToMove.Tag).Children.Add(controlsToMove);
                    }
                }
                // In case we left clicked on the intercom control and closed it and then returned to the cell
                catch (InvalidCastException e)
                {
                    Log.InfoException("Could not replace cell controls when exiting pixel search.", e);
                }
            }
        }

        /// <summary>
        /// For Assets. Moves the panel on top of the video window based on <see cref="IgnoreDockLocation"/>.
        /// </summary>
        private void OnIgnoreDockLocationChanged()
        {
            DispatchHelper.DispatchIfNeeded(this, ArrangePanels);
        }

        #endregion Private Methods
        /// <summary>
        /// With a null overlay panel, only a warning is logged and nothing else is released.
        /// </summary>
        public void Dispose()
        {
            if (_overlayPanel == null)
            {
                Log.Warn("Dispose called with null overlay panel!");
                return;
            }

            _overlayPanel.Dispose();
            _mouseMoveSubscription?.Dispose();

            // Clears the container also exposed as CellCallUpDialogContainer.
            assignDataSourceContainer.Content = null;
            pluginWindow.Dispose();
            pluginVideoWindow.Dispose();
            DataContext = null;
        }

        public override void ChangeVideoSourceVisibility(bool isVisible)
        {
            base.ChangeVideoSourceVisibility(isVisible);

            // Both handles stay 0 when hiding, so isVisible false sends SwitchWindow(0, 0) to the
            // plugin.
            var hostHandle = 0;
            var videoHostHandle = 0;
            if (isVisible)
            {
                hostHandle = pluginWindow.WindowHandle;
                videoHostHandle = pluginVideoWindow.WindowHandle;
            }

            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Nothing is sent when Plugin is null; the returned operation is passed to RunAsync
            // rather than awaited.
            viewModel.PluginViewModel.Plugin?.SwitchWindow(hostHandle, videoHostHandle).RunAsync();
        }
    }
}
