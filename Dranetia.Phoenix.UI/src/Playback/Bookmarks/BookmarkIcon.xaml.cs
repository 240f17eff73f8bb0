/*
 * Code-behind for a bookmark marker control. On load it walks up the parent chain to find the
 * video cell and scrubber view models, hooks the edit popup, and hands a suitable edit host to its
 * BookmarkIconViewModel. While the hover tooltip, the context menu or the edit popup is open, it
 * asks the cell to keep its hover controls visible and the scrubber to stay expanded, and releases
 * both only once none of the three is open. For a locked bookmark it draws a bracket across the
 * canvas, places a notch at the bookmark's time within the lock range and publishes that x as
 * HorizontalBookmarkOffset; drawing waits until the canvas has a non-zero width.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.UI.Prime.BookmarkList;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public partial class BookmarkIcon : UserControl, INotAutoThemed
    {
        /// <summary>
        /// Sizes for the lock bracket: legs are 10 tall and 4 wide, the body sits at 6, or at 3
        /// when the canvas height is not exactly the leg height, and the time notch is 6 wide.
        /// </summary>
        private static readonly double _LOCK_LEG_HEIGHT = 10;
        private static readonly double _LOCK_LEG_WIDTH = 4;
        private static readonly double _LOCK_BODY_HEIGHT = 6;
        private static readonly double _LOCK_BODY_REDUCED_HEIGHT = 3;
        private static readonly double _LOCK_NOTCH_WIDTH = 6;

        /// <summary>
        /// X position of the bookmark within the canvas, written by DrawLockedRangeIndicator: half
        /// the canvas width for an unlocked bookmark, or the notch position for a locked one.
        /// </summary>
        public static readonly DependencyProperty HorizontalBookmarkOffsetProperty =
            DependencyProperty.Register("HorizontalBookmarkOffset", typeof(double), typeof(BookmarkIcon),
                                        new FrameworkPropertyMetadata(0.0, null));

        /// <summary>
        /// When set, this popup is used in place of the built-in editPopup; the change callback
        /// unhooks the old popup and detaches the built-in one.
        /// </summary>
        public static readonly DependencyProperty CustomEditModePopupProperty =
            DependencyProperty.Register("CustomEditModePopup", typeof(Popup), typeof(BookmarkIcon),
                                        new FrameworkPropertyMetadata(null, CustomEditModePopupPropertyChanged));

        /// <summary>
        /// Identifies which UI element is asking to release the expanded state, so that the edit
        /// popup can keep it held against the other two.
        /// </summary>
        private enum SourceTrigger
        {
            ToolTip,
            ContextMenu,
            EditPopup
        };

        private VideoCellViewModelBase _cellViewModel;
        private PlaybackScrubberV2ViewModel _scrubberViewModel;
        /// <summary>
        /// True while this icon holds KeepCellHoverControlsVisible and StayExpanded; it keeps
        /// repeated requests from setting them twice and lets Unloaded undo them.
        /// </summary>
        private bool _keepingEverythingOpen;
        /// <summary>
        /// While true, only the edit popup closing may release the expanded state.
        /// </summary>
        private bool _editPopupOpened;
        /// <summary>
        /// Set when drawing had to wait for the canvas to get a width; BookmarkCanvas_SizeChanged
        /// draws and clears it.
        /// </summary>
        private bool _updateLockedRangeIndicator;

        public BookmarkIcon()
        {
            InitializeComponent();
            // The context menu sits outside this control's tree, so sharing the name scope lets
            // names used inside the menu resolve against this control.
            NameScope.SetNameScope(tooltipPanel.ContextMenu, NameScope.GetNameScope(this));
            MouseRightButtonUp += BookmarkIcon_MouseRightButtonUp;
            Loaded += BookmarkIcon_Loaded;
            Unloaded += BookmarkIcon_Unloaded;
            DataContextChanged += BookmarkIcon_DataContextChanged;
            tooltipPanel.HoverContentIsVisibleChanged += tooltipPanel_HoverContentIsVisibleChanged;
        }

        public double HorizontalBookmarkOffset
        {
            get { return (double)GetValue(HorizontalBookmarkOffsetProperty); }
            set { SetValue(HorizontalBookmarkOffsetProperty, value); }
        }

        public Popup CustomEditModePopup
        {
            get { return (Popup)GetValue(CustomEditModePopupProperty); }
            set { SetValue(CustomEditModePopupProperty, value); }
        }

        /// <summary>
        /// Static dependency-property callback that forwards to the instance method for
        /// BookmarkIcon targets.
        /// </summary>
        private static void CustomEditModePopupPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BookmarkIcon)?.CustomEditModePopupChanged(e);
        }

        private void CustomEditModePopupChanged(DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as Popup;
            var oldValue = e.OldValue as Popup;

            // Unsubscribe from the old popup change event.
            if (oldValue != null)
            {
                oldValue.Opened -= EditBookmarkPopup_Opened;
                oldValue.Closed -= EditBookmarkPopup_Closed;
            }

            // The CustomEditModePopup doesn't create it's own egg, so remove the old one.
            if (newValue != null)
            {
                // The custom popup lives outside this control, so the built-in editPopup is
                // removed from popupHolder; the new popup's Opened and Closed handlers are
                // attached in BookmarkIcon_Loaded, not here.
                popupHolder.Child = null;
                return;
            }

            // The non-custom popup creates it's own egg, so this implementation creates it's own egg.
            popupHolder.Child = editPopup;
        }

        private void BookmarkIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // This loop is here because the view model that we need to grab 
            // isn't always the first or second parent.  Logic should have the 
            // BookmarkIcon control specific to the type of parent it should work 
            // alongside with.  We shouldn't have to have one implementation for 
            // a general atypical case, in this case as a parent to the SyncPlaybackBarView.
            FrameworkElement f = Parent as FrameworkElement;
            _cellViewModel = null;
            _scrubberViewModel = null;
            // Keeps climbing until both view models are found or the chain ends; each ancestor
            // fills whichever of the two is still missing.
            while ((f != null) && ((_cellViewModel == null) || (_scrubberViewModel == null)))
            {
                // Falls back to TemplatedParent when there is no logical parent, so the walk can
                // continue through control templates.
                f = (f.Parent != null ? f.Parent : f.TemplatedParent) as FrameworkElement;
                if (f != null)
                {
                    // Reaching the sync playback bar ends the walk; a cell view model found so far
                    // is kept, but no scrubber is.
                    if (f is SyncPlaybackBarView)
                    {
                        // Sync playback handles itself.
                        _scrubberViewModel = null;
                        break;
                    }

                    if (_cellViewModel == null)
                    {
                        _cellViewModel = f.DataContext as VideoCellViewModelBase;
                    }
                    if (_scrubberViewModel == null)
                    {
                        _scrubberViewModel = f.DataContext as PlaybackScrubberV2ViewModel;
                    }
                }
            }

            // Paired with the removal in BookmarkIcon_Unloaded, so the handlers are attached once
            // for each load.
            if (CustomEditModePopup != null)
            {
                CustomEditModePopup.Opened += EditBookmarkPopup_Opened;
                CustomEditModePopup.Closed += EditBookmarkPopup_Closed;
            }

            // Runs after the walk because it prefers _cellViewModel and does nothing until
            // IsLoaded is true, which is also why earlier DataContext changes have no effect.
            SetupEditBookmarkViewModel();

            // Reenable IsHitTestVisible for the tooltip panel for this icon
            tooltipPanel.IsHitTestVisible = true;

            // Don't draw until we know the actual width
            if (bookmarkCanvas.ActualWidth == 0)
            {
                _updateLockedRangeIndicator = true;
            }
            else
            {
                // With a width but while hidden, nothing is drawn and the deferred flag is left as
                // it was.
                if (IsVisible)
                {
                    DrawLockedRangeIndicator();
                    _updateLockedRangeIndicator = false;
                }
            }
        }

        /// <summary>
        /// Draws at most once for each deferral: the flag is cleared on the first size with a
        /// width, even if the control is not loaded or visible at that moment.
        /// </summary>
        private void BookmarkCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Whenever canvas gets its width we'll update our rendering (in case prior to getting the width we
            // were doing this work and the width
            if (_updateLockedRangeIndicator && bookmarkCanvas.ActualWidth > 0)
            {
                if (IsLoaded && IsVisible)
                {
                    DrawLockedRangeIndicator();
                }
                _updateLockedRangeIndicator = false;
            }
        }

        /// <summary>
        /// Gives back any expanded state this icon still holds, drops the view model references and
        /// detaches from the custom popup.
        /// </summary>
        private void BookmarkIcon_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_keepingEverythingOpen)
            {
                if (_scrubberViewModel != null)
                {
                    _scrubberViewModel.StayExpanded = false;
                }
                if (_cellViewModel != null)
                {
                    _cellViewModel.KeepCellHoverControlsVisible = false;
                }
            }
            _scrubberViewModel = null;
            _cellViewModel = null;
            _updateLockedRangeIndicator = false;
            if (CustomEditModePopup != null)
            {
                CustomEditModePopup.Opened -= EditBookmarkPopup_Opened;
                CustomEditModePopup.Closed -= EditBookmarkPopup_Closed;
            }
        }

        private void BookmarkIcon_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetupEditBookmarkViewModel();
        }

        /// <summary>
        /// Hover events related to the tool tip content
        /// </summary>
        private void tooltipPanel_HoverContentIsVisibleChanged(object sender, EventArgs e)
        {
            // Hover content appearing requests the expanded state; hover content disappearing asks
            // to release it, which succeeds only if nothing else still needs it.
            if (tooltipPanel.IsHoverContentVisible)
            {
                KeepVideoCellControlsExpandedSpecialLogic();
                return;
            }
            UnkeepVideoCellControlsExpandedSpecialLogic(SourceTrigger.ToolTip);
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            KeepVideoCellControlsExpandedSpecialLogic();
        }

        /// <summary>
        /// Context menu events.  Both enable / disable.  This application supports the cell being in
        /// this "expanded" mode as long as at least one of the two hover controls is active (tool tip 
        /// or context menu).
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            UnkeepVideoCellControlsExpandedSpecialLogic(SourceTrigger.ContextMenu);
        }

        /// <summary>
        /// Requests the expanded state from whichever of the cell and scrubber were found; a second
        /// request while it is held does nothing.
        /// </summary>
        private void KeepVideoCellControlsExpandedSpecialLogic()
        {
            if (_keepingEverythingOpen)
            {
                return;
            }
            if (_cellViewModel != null)
            {
                _cellViewModel.KeepCellHoverControlsVisible = true;
            }
            if (_scrubberViewModel != null)
            {
                _scrubberViewModel.StayExpanded = true;
            }
            _keepingEverythingOpen = true;
        }

        /// <summary>
        /// Releases the expanded state only when no hover control remains open. Example: the
        /// tooltip hides while the context menu is open, so it returns at the menu check; when the
        /// menu later closes, the release goes through.
        /// </summary>
        private void UnkeepVideoCellControlsExpandedSpecialLogic(SourceTrigger sourceTrigger)
        {
            if (!_keepingEverythingOpen)
            {
                return;
            }
            // While the edit popup is open, closing the tooltip or the menu cannot release the
            // state.
            if (_editPopupOpened && (sourceTrigger != SourceTrigger.EditPopup))
            {
                return;
            }
            if (tooltipPanel.ContextMenu.IsOpen || tooltipPanel.IsHoverContentVisible)
            {
                return;
            }
            if (_scrubberViewModel != null)
            {
                _scrubberViewModel.StayExpanded = false;
            }
            if (_cellViewModel != null)
            {
                _cellViewModel.KeepCellHoverControlsVisible = false;
            }
            _keepingEverythingOpen = false;
        }

        /// <summary>
        /// Chooses the host for edit and delete requests: the cell view model first, then the
        /// investigation tab's view model, then the sync playback bar's view model. Each lookup
        /// that throws is logged and the next one is tried.
        /// </summary>
        private void SetupEditBookmarkViewModel()
        {
            if (!(DataContext is BookmarkIconViewModel bookmarkIconViewModel) || !IsLoaded)
            {
                return;
            }

            if (_cellViewModel != null)
            {
                bookmarkIconViewModel.EditBookmarkViewModel = _cellViewModel;
            }
            else
            {
                try
                {
                    InvestigationTabView investigationTabView = this.FindVisualParent<InvestigationTabView>();
                    if (investigationTabView != null)
                    {
                        if (investigationTabView.DataContext is InvestigationTabViewModel investigationViewModel)
                        {
                            bookmarkIconViewModel.EditBookmarkViewModel = investigationViewModel;
                        }
                        // Finding the tab view ends the search even when its DataContext is of
                        // another type, so the sync bar is not tried.
                        return;
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }


                try
                {
                    SyncPlaybackBarView syncBarView = this.FindVisualParent<SyncPlaybackBarView>();
                    if (syncBarView != null)
                    {
                        if (syncBarView.DataContext is SyncPlaybackBarViewModel syncBarViewModel)
                        {
                            bookmarkIconViewModel.EditBookmarkViewModel = syncBarViewModel;
                        }
                        return;
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }

                // Reached only when no cell view model exists and neither ancestor view was found.
                Log.Debug("Failed to locate EditBookmarkViewModel");
            }
        }

        /// <summary>
        /// Right click opens the existing context menu.  System requirements don't allow the
        /// user to delete bookmarks without confirmation.
        /// </summary>
        public void BookmarkIcon_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The click is marked handled in every case; the menu opens only when HasVisibleItems
            // reports true for it.
            e.Handled = true;
            if (tooltipPanel.ContextMenu.HasVisibleItems())
            {
                tooltipPanel.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// The popup actually in use: the custom one when set, otherwise the built-in editPopup.
        /// </summary>
        private Popup EditModePopup => (CustomEditModePopup == null) ? editPopup : CustomEditModePopup;

        /// <summary>
        /// A new EditBookmarkView is built for each opening and bound to the edit host that
        /// SetupEditBookmarkViewModel chose.
        /// </summary>
        public void EditBookmarkPopup_Opened(object sender, EventArgs e)
        {
            var editBookmarkView = new EditBookmarkView();
            editBookmarkView.DataContext = (DataContext as BookmarkIconViewModel).EditBookmarkViewModel;

            EditModePopup.Child = editBookmarkView;
            _editPopupOpened = true;
            // The flag is set before the request so that, while the popup stays open, the tooltip
            // or menu closing cannot release the state.
            KeepVideoCellControlsExpandedSpecialLogic();

            // Send message that popup window was opened.  This was adapted from the Export bookmark.
            Messenger.Default.Send<DialogEnterMessage>(new DialogEnterMessage(true));

            // Stop the tool tip panel from receiving pointer events while the edit popup is open.
            tooltipPanel.IsHitTestVisible = false;
        }

        public void EditBookmarkPopup_Closed(object sender, EventArgs e)
        {
            // Clearing the child discards the edit view built when the popup opened.
            EditModePopup.Child = null;
            _editPopupOpened = false;
            UnkeepVideoCellControlsExpandedSpecialLogic(SourceTrigger.EditPopup);

            // Send message that popup window was closed.  This was adapted from the Export bookmark.
            Messenger.Default.Send<DialogEnterMessage>(new DialogEnterMessage(false));

            // Let the tool tip panel receive pointer events again.
            tooltipPanel.IsHitTestVisible = true;
        }

        /// <summary>
        /// Computes the bracket and notch for a locked bookmark. Example: canvas 100 wide, lock
        /// range 10 s, bookmark 2.5 s after the lock start gives 1,000,000 ticks per pixel and x =
        /// 25; a bookmark 0.5 s after the start gives x = 5, which is clamped up to 12.
        /// </summary>
        private void DrawLockedRangeIndicator()
        {
            var viewModel = DataContext as BookmarkIconViewModel;
            // An unlocked bookmark, or a missing view model or bookmark, is centred on the canvas
            // and nothing is drawn.
            if (viewModel?.Bookmark?.IsLocked != true)
            {
                HorizontalBookmarkOffset = bookmarkCanvas.ActualWidth / 2;
                return;
            }

            double x = HorizontalBookmarkOffset;

            // Get the width of the canvas to draw our locked range indicator
            var canvasWidth = bookmarkCanvas.ActualWidth;

            // Check to ensure canvasWidth is a valid value
            if (canvasWidth == 0 || canvasWidth == double.NaN)
            {
                Log.Warn($"bookmarkCanvas ActualWidth = {canvasWidth}");
                x = 0;
            }

            double minimumWidth = 2 * _LOCK_LEG_WIDTH;
            // Keeps the width at least 8 so the two slanted legs do not overlap; a zero width
            // becomes 8.
            canvasWidth = Math.Max(canvasWidth, minimumWidth);
            // Body drops to 6 only when the canvas is exactly the leg height of 10; any other
            // height gives 3.
            double bodyHeight = bookmarkCanvas.ActualHeight == _LOCK_LEG_HEIGHT ? _LOCK_BODY_HEIGHT : _LOCK_BODY_REDUCED_HEIGHT;

            // Set the path
            lockedRangeIndicator.Points = new PointCollection {
                new Point(0, 0),
                new Point(0, _LOCK_LEG_HEIGHT),
                new Point(_LOCK_LEG_WIDTH, bodyHeight),
                new Point(canvasWidth - _LOCK_LEG_WIDTH, bodyHeight),
                new Point(canvasWidth, _LOCK_LEG_HEIGHT),
                new Point(canvasWidth, 0)
            };

            // Below 16 units there is no room for the notch, so it is hidden and the bookmark is
            // centred; at the minimum width of 8 the centre of 4 is moved one to the left, giving
            // 3.
            if (canvasWidth < _LOCK_LEG_WIDTH * 4)
            {
                lockBookmarkTime.Visibility = Visibility.Hidden;
                x = canvasWidth / 2;

                // The fallback code adjusts the center "left" because
                // bookmark is aligned to the upper right corner of the icon.
                if (canvasWidth == minimumWidth)
                {
                    x--;
                }
            }
            else
            {
                try
                {
                    // Calculate offset for the Locked Range Indicator
                    var timeRangeToPixelRatio = viewModel.Bookmark.Lock.TimeRange.Range.Value.Ticks / canvasWidth;
                    var bookmarkTime = viewModel.Bookmark.Time;
                    x = (bookmarkTime.Subtract(viewModel.Bookmark.Lock.TimeRange.Start.Value).Ticks) / timeRangeToPixelRatio;
                    // Clamps the notch to stay 12 units from both ends of the bracket, so with a
                    // width of 100 x ends up between 12 and 88.
                    x = Math.Max(x, 2 * _LOCK_NOTCH_WIDTH);
                    x = Math.Min(x, canvasWidth - 2 * _LOCK_NOTCH_WIDTH);
                    Canvas.SetLeft(lockBookmarkTime, x);

                    // A downward notch 6 wide and 5 tall, centred on x through Canvas.SetLeft.
                    lockBookmarkTime.Points = new PointCollection {
                        new Point(-_LOCK_NOTCH_WIDTH/2, 0),
                        new Point(0, _LOCK_BODY_HEIGHT-1),
                        new Point(_LOCK_NOTCH_WIDTH/2, 0)
                    };

                    lockBookmarkTime.Visibility = Visibility.Visible;
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                    lockBookmarkTime.Visibility = Visibility.Hidden;
                    // On any failure the bookmark is centred and the notch hidden, and the method
                    // returns without writing x.
                    HorizontalBookmarkOffset = canvasWidth / 2;
                    Log.Debug($"IsLocked={viewModel?.Bookmark?.IsLocked} canvasWidth={canvasWidth} HorizontalBookmarkOffset={HorizontalBookmarkOffset}");
                    return;
                }
            }

            HorizontalBookmarkOffset = x;
        }
    }
}
