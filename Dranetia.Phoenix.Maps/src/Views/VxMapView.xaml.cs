/*
 * Turns mouse and keyboard input on a map into pans, zooms, marker selection, marker drags and
 * hover tooltips. One Rx observable of mouse moves, built in the constructor, gets two
 * subscriptions in Loaded: one sampled every 33 ms for panning, dragging and the selection
 * rectangle, and one throttled at 400 ms for hover. Unloaded disposes these and the popup poll.
 * Left-press state is set on press, read by the sampled move handler and cleared on release or
 * leave. A right press anchors a rubber-band selection until release. Map movement goes through
 * the IMapController in Map.Content, and marker work goes through the VxMapViewModel in
 * DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using GalaSoft.MvvmLight.Ioc;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Maps.Interfaces;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Maps.Tooltip;
using Dranetia.Phoenix.Maps.ViewModels;
using Dranetia.Phoenix.Common.Components;
using Keyboard = Dranetia.Phoenix.UI.Util.Keyboard;

namespace Dranetia.Phoenix.Maps.Views
{
    /// <summary>
    /// Interaction logic for VxMapView.xaml
    /// </summary>
    public partial class VxMapView : IDialogFrameArrowHelperSource
    {
        /// <summary>
        /// Sentinel for "no press recorded". _fromPoint and _selectionFromPoint hold it whenever no
        /// left gesture or right selection is under way.
        /// </summary>
        private static readonly Point NoPoint = new Point(int.MinValue, int.MinValue);
        /// <summary>
        /// This is the quiet period before a hover tooltip is considered, and also the poll period
        /// used once a tooltip is open.
        /// </summary>
        private static readonly TimeSpan _hoverTime = TimeSpan.FromMilliseconds(400.0);
        /// <summary>
        /// Mouse moves are sampled at this rate, so at most one move per 33 ms (about 30 per
        /// second) reaches MapView_MouseMove.
        /// </summary>
        private static readonly TimeSpan _panSampleInterval = TimeSpan.FromMilliseconds(33.0);

        private Point _fromPoint = NoPoint;
        private Point _selectionFromPoint = NoPoint;
        /// <summary>
        /// True from a left press on a marker until release, mouse leave or a handled drag. While
        /// set, MapView_MouseMove detects drags instead of panning the map.
        /// </summary>
        private bool _isLeftMouseDownOnMarker;
        //monitor the mouse motion for the pan operation
        private readonly IObservable<EventPattern<MouseEventArgs>> _mouseMoveObserver;
        /// <summary>
        /// Poll subscription for an open hover popup. It is created when a tooltip opens and
        /// disposed when the popup closes or the view unloads.
        /// </summary>
        private IDisposable _mouseMoveSubscription = Disposable.Empty;
        private IDisposable _panSubscription = Disposable.Empty;
        private IDisposable _mouseHoverSubscription = Disposable.Empty;

        public static readonly DependencyProperty MarkerClickedCommandProperty = DependencyProperty.Register(
                "MarkerClickedCommand", typeof(ICommand), typeof(VxMapView), new PropertyMetadata(null));

        /// <summary>
        /// A command to be invoked when the user has clicked on a marker. The parameter is a 2-tuple 
        /// containing the marker itself, and a boolean indicating whether the Ctrl key is currently held down.
        /// </summary>
        public ICommand MarkerClickedCommand
        {
            get { return (ICommand)GetValue(MarkerClickedCommandProperty); }
            set { SetValue(MarkerClickedCommandProperty, value); }
        }

        private static readonly DependencyProperty MarkerRightClickedCommandProperty = DependencyProperty.Register(
                "MarkerRightClickedCommand", typeof(ICommand), typeof(VxMapView), new PropertyMetadata(null));

        /// <summary>
        /// A command to be invoked when the user has clicked on right on marker. 
        /// The parameter is the <see cref="MapMarkerModel"/> that was clicked.
        /// </summary>
        public ICommand MarkerRightClickedCommand
        {
            get { return (ICommand)GetValue(MarkerRightClickedCommandProperty); }
            set { SetValue(MarkerRightClickedCommandProperty, value); }
        }

        public static readonly DependencyProperty MarkerDoubleClickedCommandProperty = DependencyProperty.Register(
                "MarkerDoubleClickedCommand", typeof(ICommand), typeof(VxMapView), new PropertyMetadata(null));

        /// <summary>
        /// A command to be invoked when the user has double-clicked on a marker. The parameter is a 2-tuple 
        /// containing the marker itself, and a boolean indicating whether the Ctrl key is currently held down.
        /// </summary>
        public ICommand MarkerDoubleClickedCommand
        {
            get { return (ICommand)GetValue(MarkerDoubleClickedCommandProperty); }
            set { SetValue(MarkerDoubleClickedCommandProperty, value); }
        }

        public static readonly DependencyProperty DragHelperProperty = DependencyProperty.Register(
                "DragHelper", typeof(IDragHelper), typeof(VxMapView), new PropertyMetadata(null));

        /// <summary>
        /// A helper object that controls what to do when the user drags a marker or selection of markers. 
        /// If not specified, no default action is taken via this property.
        /// </summary>
        public IDragHelper DragHelper
        {
            get { return (IDragHelper)GetValue(DragHelperProperty); }
            set { SetValue(DragHelperProperty, value); }
        }

        /// <summary>
        /// Checked on each left press and each hover. When true, left presses neither pan, select
        /// nor drag, and no hover tooltip opens; right-click selection is not affected.
        /// </summary>
        private static readonly DependencyProperty DisableMouseCaptureProperty = DependencyProperty.Register(
                "DisableMouseCapture", typeof(Boolean), typeof(VxMapView), new PropertyMetadata(false));

        /// <summary>
        /// True to disable map movement through mouse capture, false otherwise (false default). 
        /// </summary>
        public bool DisableMouseCapture
        {
            get { return (bool)GetValue(DisableMouseCaptureProperty); }
            set { SetValue(DisableMouseCaptureProperty, value); }
        }

        private static readonly DependencyProperty DisableKeyCaptureProperty = DependencyProperty.Register(
                "DisableKeyCapture", typeof(Boolean), typeof(VxMapView), new PropertyMetadata(false, DisableKeyCaptureChanged));

        private static void DisableKeyCaptureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VxMapView)?.KeyCaptureChanged();
        }

        /// <summary>
        /// True to disable map movement through keyboard capture, false otherwise (false default). 
        /// </summary>
        public bool DisableKeyCapture
        {
            get { return (bool)GetValue(DisableKeyCaptureProperty); }
            set { SetValue(DisableKeyCaptureProperty, value); }
        }

        /// <summary>
        /// WPF calls the change callback only when the value actually changes, so handlers are not
        /// attached twice. Removing a handler that was never attached does nothing.
        /// </summary>
        private void KeyCaptureChanged()
        {
            if (DisableKeyCapture)
            {
                PreviewKeyDown -= KeyDownHandler;
                PreviewKeyUp -= KeyUpHandler;
            }
            else
            {

                PreviewKeyUp += KeyUpHandler;
                PreviewKeyDown += KeyDownHandler;
            }

        }

        public VxMapView()
        {
            InitializeComponent();
            Loaded += MapView_Loaded;
            Unloaded += MapView_Unloaded;

            MouseWheel += MapView_OnMouseWheel;
            MouseLeave += VxMapView_MouseLeave;
            PreviewMouseLeftButtonDown += MapView_PreviewMouseLeftButtonDown;
            MouseRightButtonDown += MapView_MouseRightButtonDown;

            MouseLeftButtonUp += MapView_MouseLeftButtonUp;
            MouseRightButtonUp += MapView_MouseRightButtonUp;
            PreviewMouseDoubleClick += MapView_PreviewMouseDoubleClick;

            // The property still holds its default false here, so the key handlers are attached.
            // Later changes go through KeyCaptureChanged.
            if (!DisableKeyCapture)
            {
                PreviewKeyDown += KeyDownHandler;
                PreviewKeyUp += KeyUpHandler;
            }

            // FromEventPattern attaches nothing yet. Each Subscribe call later adds its own
            // PreviewMouseMove handler, and disposing that subscription removes it.
            _mouseMoveObserver = Observable.FromEventPattern<MouseEventArgs>(this, nameof(PreviewMouseMove));

            new DialogFrameArrowHelper(this).Initialize();
        }

        /// <summary>
        /// Null when DataContext is not a VxMapViewModel. Callers use ?. so marker logic is then
        /// skipped.
        /// </summary>
        private VxMapViewModel ViewModel => DataContext as VxMapViewModel;

        private List<MapMarkerModel> SelectedMarkers
        {
            get
            {
                // Builds a new list on each read, and is null when there is no view model or
                // marker collection.
                return ViewModel?.Markers?.Where(marker => marker.IsSelected).ToList();
            }
        }

        private void MapView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view has to be focusable and focused to receive the preview key events that
            // drive keyboard panning and zooming.
            Focusable = true;
            Focus();
            System.Windows.Input.Keyboard.Focus(this);
            FocusManager.SetFocusedElement(this, this);

            // Throttle emits the last move only after the pointer has been still for 400 ms.
            // Throttle and Sample fire from timer callbacks, so ObserveOn returns the handlers to
            // the UI thread, which they need in order to touch elements.
            _mouseHoverSubscription = _mouseMoveObserver
                .Throttle(_hoverTime)
                .ObserveOn(Dispatcher)
                .Subscribe(InvokeHoverOnFeature);
            _panSubscription = _mouseMoveObserver
                .Sample(_panSampleInterval)
                .ObserveOn(Dispatcher)
                .Subscribe(MapView_MouseMove);
        }

        /// <summary>
        /// Each field is reset to Disposable.Empty, so a later Loaded can subscribe again and a
        /// repeated dispose does nothing.
        /// </summary>
        private void MapView_Unloaded(object sender, RoutedEventArgs e)
        {
            _mouseMoveSubscription?.Dispose();
            _mouseMoveSubscription = Disposable.Empty;

            _panSubscription?.Dispose();
            _panSubscription = Disposable.Empty;

            _mouseHoverSubscription?.Dispose();
            _mouseHoverSubscription = Disposable.Empty;
        }
        #region IDialogFrameArrowHelper


        /// <summary>
        /// Popup control
        /// </summary>
        public Popup Popup => Tooltip;

        /// <summary>
        /// PlacementTargetElement
        /// </summary>
        public FrameworkElement PopupPlacementTarget => PopupGuide;

        public double HorizontalOffset => 0.0;

        public double VerticalOffset => 5;

        /// <summary>
        /// The popup opens above PopupGuide, offset by VerticalOffset, and no backup placement is
        /// given.
        /// </summary>
        public PlacementMode PopupPlacement => PlacementMode.Top;

        public PlacementMode? BackupPopupPlacement => null;

        public double BackupHorizontalOffset => 0.0;

        public double BackupVerticalOffset => 0.0;

        DialogFrame IDialogFrameArrowHelperSource.DialogFrame => DialogFrame;

        /// <summary>
        /// Center popup on arrow 
        /// </summary>
        public bool CenterPopupOnArrow => true;

        /// <summary>
        /// Tweaks the vertical offset for the popup arrow.  
        /// Inset for Thumbs, <see cref="IDialogFrameArrowHelper.PopupPlacement"/> relative to placement target.
        /// </summary>
        public double? ArrowVerticalInset => null;

        /// <summary>
        /// Tweaks the horizontal offset for the popup arrow.  
        /// Inset for HorizontalSliders, <see cref="IDialogFrameArrowHelper.PopupPlacement"/> relative to placement target.
        /// </summary>
        public double? ArrowHorizontalInset => null;

        /// <summary>
        /// This property is used to make a vertical adjustment to the Arrow placement
        /// positive value - moves up.
        /// <para/>
        /// Note : This property is for arrow only adjustment. use VerticalOffset on popup.            
        /// </summary>
        public double ArrowOffsetVerticalTweak => 0.0;

        /// <summary>
        /// This property is used to make a horizontal adjustment to the Arrow placement 
        /// negative - move left, positive - moves right.
        /// <para/>
        /// Note : This property is for arrow only adjustment. use HorizontalOffset on popup.            
        /// </summary>
        public double ArrowOffsetHorizontalTweak => 0.0;
        #endregion

        /// <summary>
        /// Forgets any left press, marker click and selection anchor. After this, later moves no
        /// longer pan, and a button-up executes no MarkerClickedCommand.
        /// </summary>
        private void VxMapView_MouseLeave(object sender, MouseEventArgs e)
        {
            Log.Debug("Lost mouse");
            _fromPoint = NoPoint;
            _selectionFromPoint = NoPoint;
            _isLeftMouseDownOnMarker = false;
            _clickedMarker = null;
        }

        /// <summary>
        /// Null when Map.Content does not implement IMapController, and every pan or zoom call is
        /// then skipped.
        /// </summary>
        private IMapController MapController => (Map.Content as IMapController);

        private void KeyUpHandler(object sender, KeyEventArgs e)
        {
            // Marks handled the key-ups that IsArrowKey accepts, pairing with KeyDownHandler
            // consuming the arrow key-downs.
            if (e.Key.IsArrowKey()) e.Handled = true;
        }

        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            // Starts true, so a matched key is marked handled even when its pan or zoom throws.
            // Only unlisted keys reach the else branch and pass on.
            var handled = true;
            try
            {
                if (e.Key == Key.Right)
                {
                    // Each arrow pans by a 10-unit offset from the origin: Right uses
                    // (0,0)→(-10,0), Left (10,0), Up (0,10) and Down (0,-10). The last argument is
                    // false, as for the wheel, while mouse panning passes true.
                    var center = new Point(0, 0);
                    var north = new Point(-10, 0);
                    MapController?.Pan(center, north, false);
                }
                else if (e.Key == Key.Left)
                {
                    var center = new Point(0, 0);
                    var south = new Point(10, 0);
                    MapController?.Pan(center, south, false);
                }
                else if (e.Key == Key.Up)
                {
                    var center = new Point(0, 0);
                    var east = new Point(0, 10);
                    MapController?.Pan(center, east, false);
                }
                else if (e.Key == Key.Down)
                {
                    var center = new Point(0, 0);
                    var west = new Point(0, -10);
                    MapController?.Pan(center, west, false);
                }
                else if (e.Key == Key.Add)
                {
                    // Key.Add and Key.Subtract are the numeric keypad plus and minus keys.
                    MapController?.Zoom(true);
                }
                else if (e.Key == Key.Subtract)
                {
                    MapController?.Zoom(false);
                }
                else
                {
                    handled = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to handle map ptz via keyboard", ex);
            }

            if (handled)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Queues the focus call on the dispatcher and discards the bool that Keyboard.Focus
        /// returns.
        /// </summary>
        private async Task TryKeyboardFocus()
        {
            await Dispatcher.InvokeAsync(() =>
            {
                return System.Windows.Input.Keyboard.Focus(this);
            });
        }

        private void MapView_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var fromPoint = e.GetPosition(this);

            //this may be a minor performance impact, but it's something we need to do for this map before the zoom commands, 
            //because the map doesn't know how to keep the center focused on the point clicked
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            // Example: in an 800×600 view with the cursor at (100,100), the center is (400,300).
            // The map pans (100,100)→(400,300), zooms, and pans back (400,300)→(100,100). Zoom
            // gets true when Delta is positive.
            MapController?.Pan(fromPoint, center, false);
            MapController?.Zoom(e.Delta > 0);
            MapController?.Pan(center, fromPoint, false);
            e.Handled = true;
        }


        /// <summary>
        /// Runs on the UI thread with the latest move of each 33 ms sample. A recorded left press
        /// means drag detection on a marker or map panning. Otherwise a right-press anchor updates
        /// the selection rectangle. A sample at the same point as the anchor does no left-press
        /// work.
        /// </summary>
        private void MapView_MouseMove(EventPattern<MouseEventArgs> e)
        {
            try
            {
                var mouseEvent = e.EventArgs;
                Point toPoint = mouseEvent.GetPosition(this);

                if (_fromPoint != NoPoint && _fromPoint != toPoint)
                {
                    if (_isLeftMouseDownOnMarker)
                    {
                        // DragThreshold falls back to 0 without a view model. Example: with
                        // threshold 5 and a press at (10,10), a sample at (13,14) is exactly 5
                        // away and is not a drag, while (14,14) is about 5.66 away and is.
                        var delta = (_fromPoint.VectorTo(toPoint).Length > (ViewModel?.DragThreshold ?? 00));
                        if (delta)
                        {
                            var selectedMarkers = SelectedMarkers;
                            // A null DragHelper counts as handled. Once the drag is handled,
                            // _fromPoint becomes NoPoint and the click is dropped, so no more drag
                            // or pan follows and the release executes no click command. Otherwise
                            // the anchor moves to this sample.
                            if (selectedMarkers.Any() && (DragHelper?.HandleDrag(selectedMarkers, _fromPoint, toPoint, mouseEvent) ?? true))
                            {
                                toPoint = NoPoint;
                                _isLeftMouseDownOnMarker = false;
                                _clickedMarker = null;
                                ReleaseMouseCapture();
                            }
                            _fromPoint = toPoint;
                        }
                    }
                    else
                    {
                        // Panning is incremental: each sample pans from the previous sample's
                        // point, which is then replaced as the anchor.
                        MapController?.Pan(_fromPoint, toPoint, true);
                        _fromPoint = toPoint;
                    }
                }
                else if (_selectionFromPoint != NoPoint)
                {
                    // Reached only while no left press is recorded, after a right press has set
                    // the anchor.
                    UpdateSelectionRect(toPoint);
                }

                mouseEvent.Handled = true;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private void MapView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Returning here leaves _fromPoint at NoPoint, so later moves neither pan nor drag.
            if (MapController == null || DisableMouseCapture)
            {
                return;
            }

            TryKeyboardFocus().RunAsync();
            // Recorded in both cases. A marker hit arms drag detection, and empty space arms map
            // panning in MapView_MouseMove.
            _fromPoint = e.GetPosition(this);

            var marker = ViewModel?.GetMarkerAtPosition(_fromPoint);
            if (marker != null)
            {
                _isLeftMouseDownOnMarker = true;
                // Capture keeps move and button-up events coming to this view while the pointer is
                // off it. A handled drag or the button-up releases it.
                CaptureMouse();
                Log.Debug($"Left mouse down on marker {marker.Id} at {_fromPoint}");

                // Pressing a marker that is already selected keeps the whole selection so it can
                // be dragged together. An unselected marker replaces the selection.
                if (!marker.IsSelected)
                {
                    ViewModel?.ClearSelectionAndClosePopups();
                    ViewModel?.SelectMarker(marker);
                }

                _clickedMarker = marker;
                // Handling the preview event stops this press from routing on to the elements
                // beneath.
                e.Handled = true;
            }
            else
            {
                ViewModel?.ClearSelectionAndClosePopups();
            }
        }

        /// <summary>
        /// Not gated by DisableMouseCapture. It clears the selection first, then anchors a
        /// rubber-band selection at the press. When a marker is hit, it also executes
        /// MarkerRightClickedCommand with that marker.
        /// </summary>
        private void MapView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MapController == null)
            {
                return;
            }
            ViewModel?.ClearSelectionAndClosePopups();
            TryKeyboardFocus().RunAsync();

            CaptureMouse();
            _selectionFromPoint = e.GetPosition(this);
            var hit = ViewModel?.GetMarkerAtPosition(_selectionFromPoint);
            if (hit != null)
            {
                MarkerRightClickedCommand?.Execute(hit);
            }
        }

        /// <summary>
        /// Turns the rectangle drawn by UpdateSelectionRect into a selection. box serves only the
        /// log line, and the view model gets the same area from left, top and the rendered size.
        /// </summary>
        private void MapView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var left = Canvas.GetLeft(SelectionRectangle);
            var top = Canvas.GetTop(SelectionRectangle);
            var topMostPoint = new Point(left, top);

            var bottomMostPoint = new Point(topMostPoint.X + SelectionRectangle.ActualWidth, topMostPoint.Y + SelectionRectangle.ActualHeight);
            var box = new Rect(topMostPoint, bottomMostPoint);
            Log.Info($"Select box {box}");
            ViewModel?.SelectMarkersWithinBoundingBox(new Rect(left, top, SelectionRectangle.ActualWidth, SelectionRectangle.ActualHeight));

            // Shrinking the rectangle to zero means the next right press starts from an empty box.
            SelectionRectangle.Width = 0;
            SelectionRectangle.Height = 0;
            _selectionFromPoint = NoPoint;

            ReleaseMouseCapture();
        }

        /// <summary>
        /// Ctrl state is read first and passed with the marker as the tuple
        /// MarkerDoubleClickedCommand expects. The event is marked handled even when no marker is
        /// hit.
        /// </summary>
        private void MapView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var ctrlHeldDown = Keyboard.KeysDown.IsCtrlKeyHeldDown();
            var position = e.GetPosition(this);

            var marker = ViewModel?.GetMarkerAtPosition(position);
            if (marker != null)
            {
                MarkerDoubleClickedCommand?.Execute((marker, ctrlHeldDown));
            }

            e.Handled = true;
        }

        /// <summary>
        /// The marker under the last left press. A handled drag or mouse leave clears it, so if it
        /// is still set on release, the gesture was a plain click.
        /// </summary>
        private MapMarkerModel _clickedMarker;
        /// <summary>
        /// Executes MarkerClickedCommand only when the press hit a marker and no drag consumed it.
        /// It resets _fromPoint every time, ending any pan.
        /// </summary>
        private void MapView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isLeftMouseDownOnMarker)
            {
                Log.Debug($"Releasing marker at {e.GetPosition(this)}");

                _isLeftMouseDownOnMarker = false;
                if (_clickedMarker != null)
                {
                    MarkerClickedCommand?.Execute((_clickedMarker, Keyboard.KeysDown.IsCtrlKeyHeldDown()));
                    _clickedMarker = null;
                }
                ReleaseMouseCapture();
            }
            _fromPoint = NoPoint;
        }

        /// <summary>
        /// Normalizes the anchor and the current point into a top-left corner with non-negative
        /// size. Example: anchor (100,50) and pointer (40,80) give x 40, width 60, y 50, height 30.
        /// </summary>
        private void UpdateSelectionRect(Point pt2)
        {
            double x, y, width, height;
            var pt1 = _selectionFromPoint;
            if (pt2.X < pt1.X)
            {
                x = pt2.X;
                width = pt1.X - pt2.X;
            }
            else
            {
                x = pt1.X;
                width = pt2.X - pt1.X;
            }

            if (pt2.Y < pt1.Y)
            {
                y = pt2.Y;
                height = pt1.Y - pt2.Y;
            }
            else
            {
                y = pt1.Y;
                height = pt2.Y - pt1.Y;
            }
            Canvas.SetLeft(SelectionRectangle, x);
            Canvas.SetTop(SelectionRectangle, y);
            SelectionRectangle.Width = width;
            SelectionRectangle.Height = height;

            Log.Debug($"Updating ({x},{y}) {width}x{height}");
        }

        /// <summary>
        /// Runs after the pointer rests for 400 ms. The content is replaced even with null. Opening
        /// the popup also starts a 400 ms sampled poll, disposing any earlier one so only one poll
        /// runs.
        /// </summary>
        private void InvokeHoverOnFeature(EventPattern<MouseEventArgs> patternArgs)
        {
            if (DisableMouseCapture)
            {
                return;
            }

            var position = patternArgs.EventArgs.GetPosition(this);
            if (DataContext is VxMapViewModel viewModel)
            {
                var toolTipModel = viewModel.BuildTooltipModelForPosition(position);
                TooltipContent.Content = toolTipModel;
                if (toolTipModel != null)
                {
                    // PopupGuide goes 25 units up and left of the pointer, clamped at 0. For
                    // example, a pointer at (10,100) puts it at (0,75).
                    Canvas.SetLeft(PopupGuide, Math.Max(position.X - 25, 0));
                    Canvas.SetTop(PopupGuide, Math.Max(position.Y - 25, 0));
                    Tooltip.IsOpen = true;
                    _mouseMoveSubscription?.Dispose();
                    _mouseMoveSubscription = _mouseMoveObserver
                        .Sample(_hoverTime)
                        .ObserveOn(Dispatcher)
                        .Subscribe(PostHoverPoll);
                }
            }
        }

        private void PostHoverPoll(EventPattern<MouseEventArgs> patternArgs)
        {
            //after the mouse moves via the sample subscription above, close when there is no marker at
            //the current position, unless a mouse button is pressed or the mouse is over the popup
            var closePopup = true;

            var mouseEvent = patternArgs.EventArgs;
            if (mouseEvent.LeftButton == MouseButtonState.Pressed || mouseEvent.RightButton == MouseButtonState.Pressed)
            {
                closePopup = false;
            }

            if (Tooltip.IsMouseOver)
            {
                closePopup = false;
            }

            if (closePopup)
            {
                var position = mouseEvent.GetPosition(this);
                // Any marker under the pointer keeps the popup open.
                closePopup = (DataContext as VxMapViewModel)?.GetMarkerAtPosition(position) == null;
            }

            if (closePopup)
            {
                Tooltip.IsOpen = false;
                // Disposing ends polling until the next hover opens a tooltip.
                _mouseMoveSubscription?.Dispose();
                _mouseMoveSubscription = Disposable.Empty;
            }
        }
    }
}
