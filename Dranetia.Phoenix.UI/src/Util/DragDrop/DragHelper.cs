/*
 * Attached properties turn any element into a drag source. Setting IsDragSource hooks mouse and
 * drag events on it. A left press records a start point; movement past the system drag distance
 * builds a cursor and a DragDropWindow, notifies drop targets through the messenger, runs the
 * blocking DoDragDrop, and then reports to the element's IDragSource. GiveFeedback and
 * QueryContinueDrag show, hide and move the floating window while the drag runs and decide whether
 * to continue, drop or cancel. Escape and a logoff message suppress the completion callback. For
 * multi-select DataGrids, selecting an already selected row is put off until mouse up, so pressing
 * to drag keeps the whole selection.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Diagnostics;
using System.Drawing; //For Percentage of rect only
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    public static class DragHelper
    {
        #region DependencyProperty Registration

        /// <summary>
        /// Resolved once in the static constructor; MouseLeftButtonDown records a start point only
        /// while its CurrentDragSource is null.
        /// </summary>
        private static readonly IDragDropManager _dragDropManager;
        /// <summary>
        /// Holds the drag object for the duration of DoDragDrop and is compared afterwards;
        /// QueryContinueDrag clears it on Escape so DragCompleted is skipped. Being static, it is
        /// shared by every drag source.
        /// </summary>
        private static SeDragObject _currentDragObject; // shuts off drag/drop operation

        public static readonly DependencyProperty IsDragSourceProperty;
        public static readonly DependencyProperty DragTemplateProperty;
        public static readonly DependencyProperty DragContextProperty;
        public static readonly DependencyProperty DragCursorProperty;
        public static readonly DependencyProperty NewDropWindowProperty;
        /// <summary>
        /// A null value means no pending press; MouseMove ignores movement until a start point has
        /// been recorded.
        /// </summary>
        public static readonly DependencyProperty DragStartProperty;
        public static readonly DependencyProperty DragCursorOffsetProperty;
        public static readonly DependencyProperty ShowDropWindowProperty;

        /// <summary>
        /// Set to true by the logoff message handler; QueryContinueDrag then cancels when the
        /// button is released, and MouseMove's finally block skips DragCompleted.
        /// </summary>
        public static readonly DependencyProperty IsDragCanceledProperty;
        /// <summary>
        /// While DateTime.UtcNow is earlier than this value, presses and moves on the element do
        /// not begin a drag.
        /// </summary>
        public static readonly DependencyProperty IgnoreDragUntilUtcProperty;
        /// <summary>
        /// Registered with Inherits, so setting it on a container also applies to its descendants;
        /// MouseMove reads it on the original source through GetHandlesOwnDragEvents.
        /// </summary>
        public static readonly DependencyProperty HandlesOwnKeyEventsProperty;
        /// <summary>
        /// Stored on the DataGrid rather than on the row; it holds the item whose selection waits
        /// for mouse up.
        /// </summary>
        public static readonly DependencyProperty ToSelectItemOnMouseUpProperty;

        static DragHelper()
        {
            // The change callback wires the event handlers when the value becomes true.
            IsDragSourceProperty =
                DependencyProperty.RegisterAttached("IsDragSource", typeof(bool),
                typeof(DragHelper), new PropertyMetadata(false, IsDragSourceChanged));

            DragTemplateProperty =
                DependencyProperty.RegisterAttached("DragTemplate", typeof(DataTemplate),
                typeof(DragHelper));

            DragContextProperty =
                DependencyProperty.RegisterAttached("DragContext", typeof(object),
                typeof(DragHelper));

            // The change callback disposes the previous cursor, so setting this property to null
            // releases the cursor built for a drag.
            DragCursorProperty =
                DependencyProperty.RegisterAttached("DragCursor", typeof(Cursor),
                typeof(DragHelper), new PropertyMetadata(null, DragCursorChanged));

            // The change callback closes the previous window, so setting this property to null
            // closes the drop window.
            NewDropWindowProperty =
                DependencyProperty.RegisterAttached("NewDropWindow", typeof(DragDropWindow),
                typeof(DragHelper), new PropertyMetadata(null, NewDropWindowChanged));

            DragStartProperty =
                DependencyProperty.RegisterAttached("DragStart", typeof(Point?),
                typeof(DragHelper));

            DragCursorOffsetProperty =
                DependencyProperty.RegisterAttached("DragCursorOffset", typeof(Point),
                typeof(DragHelper));

            ShowDropWindowProperty =
                DependencyProperty.RegisterAttached("ShowDropWindow", typeof(bool),
                typeof(DragHelper), new PropertyMetadata(true));

            IsDragCanceledProperty =
                DependencyProperty.RegisterAttached("IsDragCanceled", typeof(bool),
                typeof(DragHelper), new PropertyMetadata(false));

            IgnoreDragUntilUtcProperty =
                DependencyProperty.RegisterAttached("IgnoreDragUntilUtc", typeof(DateTime?),
                    typeof(DragHelper), new FrameworkPropertyMetadata(null));

            HandlesOwnKeyEventsProperty =
                DependencyProperty.RegisterAttached("HandlesOwnKeyEvents", typeof(bool),
                    typeof(DragHelper), new FrameworkPropertyMetadata(false,
                        FrameworkPropertyMetadataOptions.Inherits));

            ToSelectItemOnMouseUpProperty =
                DependencyProperty.RegisterAttached("ToSelectItemOnMouseUp", typeof(Object),
                typeof(DragHelper));

            // Runs when DragHelper is first used, so the locator must already be able to supply
            // IDragDropManager by then.
            _dragDropManager = CommonViewModelLocator.Resolve<IDragDropManager>();
        }

        #endregion

        #region IsDragSource

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        #endregion

        #region DragTemplate

        public static DataTemplate GetDragTemplate(UIElement target)
        {
            return (DataTemplate)target.GetValue(DragTemplateProperty);
        }

        public static void SetDragTemplate(UIElement target, DataTemplate value)
        {
            target.SetValue(DragTemplateProperty, value);
        }

        #endregion

        #region DragContext

        public static object GetDragContext(UIElement target)
        {
            return target.GetValue(DragContextProperty);
        }

        public static void SetDragContext(UIElement target, object value)
        {
            target.SetValue(DragContextProperty, value);
        }

        #endregion

        #region DragCursor

        public static Cursor GetDragCursor(UIElement target) 
        {
            return (Cursor)target.GetValue(DragCursorProperty);
        }

        public static void SetDragCursor(UIElement target, Cursor value) 
        {
            target.SetValue(DragCursorProperty, value);
        }

        #endregion

        #region NewDropWindow

        public static DragDropWindow GetNewDropWindow(UIElement target)
        {
            return (DragDropWindow)target.GetValue(NewDropWindowProperty);
        }

        public static void SetNewDropWindow(UIElement target, DragDropWindow value)
        {
            target.SetValue(NewDropWindowProperty, value);
        }

        #endregion

        #region DragStart

        public static Point? GetDragStart(UIElement target)
        {
            return (Point?)target.GetValue(DragStartProperty);
        }

        public static void SetDragStart(UIElement target, Point? value)
        {
            target.SetValue(DragStartProperty, value);
        }

        #endregion

        #region DragCursorOffset

        public static Point GetDragCursorOffset(UIElement target)
        {
            return (Point)target.GetValue(DragCursorOffsetProperty);
        }

        public static void SetDragCursorOffset(UIElement target, Point value)
        {
            target.SetValue(DragCursorOffsetProperty, value);
        }

        #endregion

        #region ShowDropWindow

        public static bool GetShowDropWindow(UIElement target)
        {
            return (bool)target.GetValue(ShowDropWindowProperty);
        }

        public static void SetShowDropWindow(UIElement target, bool value)
        {
            target.SetValue(ShowDropWindowProperty, value);
        }

        #endregion

        #region IsDragCanceled

        public static bool GetIsDragCanceled(UIElement target)
        {
            return (bool)target.GetValue(IsDragCanceledProperty);
        }

        public static void SetIsDragCanceled(UIElement target, bool value)
        {
            target.SetValue(IsDragCanceledProperty, value);
        }

        #endregion

        public static DateTime? GetIgnoreDragUntilUtc(UIElement target)
        {
            return (DateTime?) target.GetValue(IgnoreDragUntilUtcProperty);
        }

        public static void SetIgnoreDragUntilUtc(UIElement target, DateTime? value)
        {
            target.SetValue(IgnoreDragUntilUtcProperty, value);
        }

        /// <summary>
        /// Null-tolerant: a null object reads as false, and a set on null does nothing.
        /// </summary>
        public static bool GetHandlesOwnDragEvents(DependencyObject obj)
        {
            return (bool)(obj?.GetValue(HandlesOwnKeyEventsProperty) ?? false);
        }

        public static void SetHandlesOwnDragEvents(DependencyObject obj, bool value)
        {
            obj?.SetValue(HandlesOwnKeyEventsProperty, value);
        }

        /// <summary>
        /// Checks that the OriginalSource is of an expected type for
        /// starting drag operation. This is to prevent interfering with
        /// other UI, such as ScrollBar.Thumb.
        /// </summary>
        /// <param name="originalSource"></param>
        /// <returns></returns>
        public static bool IsValidOriginalSource(object originalSource)
        {
            // A source that is not a DependencyObject is rejected outright.
            var originalDependencyObject = originalSource as DependencyObject;

            if (originalDependencyObject == null)
            {
                return false;
            }

            try
            {
                // Only visual-tree objects are walked; any other DependencyObject, such as text
                // content, falls through and counts as valid.
                if (originalDependencyObject is Visual || originalDependencyObject is Visual3D)
                {
                    // A ScrollBar or Button ancestor vetoes the drag, so thumb dragging and button
                    // clicks keep their own behaviour.
                    var parentScrollBar = originalDependencyObject.FindVisualParent<ScrollBar>();
                    if (parentScrollBar != null)
                    {
                        // the source of the drag is a ScrollBar Thumb.
                        return false;
                    }

                    var parentButton = originalDependencyObject.FindVisualParent<Button>();
                    if (parentButton != null)
                    {
                        return false;
                    }
                }

            }
            catch (Exception e)
            {
                // If the parent walk throws, the exception is logged and the source is still
                // treated as valid.
                Log.DebugException(e);
            }

            return true;
        }

        #region Individual Helper Functions

        /// <summary>
        /// This function checks if the cursor is still within the bounds of the frame element.
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <returns></returns>
        public static bool IsMouseInBounds(FrameworkElement frameworkElement)
        {
            bool inBounds = false;

            if (frameworkElement == null)
            {
                Log.Debug("null frameworkElement");
                return inBounds;
            }

            // Without a presentation source the element is off-screen, and PointToScreen or
            // PointFromScreen would throw, so the result stays false.
            if (PresentationSource.FromVisual(frameworkElement) != null)
            {
                System.Windows.Point screenMouse = Win32.GetCursorPosition();
                System.Windows.Point screenElt = frameworkElement.PointToScreen(new System.Windows.Point(0.0, 0.0));

                // Converting the screen cursor position into element-local units lets the test
                // compare directly with ActualWidth and ActualHeight. The edges are inclusive: a
                // point exactly at (ActualWidth, ActualHeight) counts as inside.
                System.Windows.Point mouseOff = frameworkElement.PointFromScreen(screenMouse);

                Log.DebugFormat2("screenMouse = {0}, screenElt = {1}", screenMouse, screenElt);

                inBounds = ((mouseOff.X >= 0.0) &&
                            (mouseOff.X <= frameworkElement.ActualWidth) &&
                            (mouseOff.Y >= 0.0) &&
                            (mouseOff.Y <= frameworkElement.ActualHeight));

                Log.DebugFormat2("relative offset = {0}, inBounds = {1}", mouseOff, inBounds);
            }

            return inBounds;
        }
        #endregion

        #region Attached Property Handlers

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a true value wires handlers; unhooking happens in Unloaded.
            if (!(bool)e.NewValue)
                return;

            var source = d as FrameworkElement;
            if (source == null)
                return;

            source.Unloaded += Unloaded;
            source.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            source.MouseLeftButtonDown += MouseLeftButtonDown;
            source.MouseMove += MouseMove;
            source.GiveFeedback += GiveFeedback;
            source.QueryContinueDrag += QueryContinueDrag;

            //Selects the DataGridRow on mouse down properly if it's already part of a multiple select.
            DataGrid dataGrid = d as DataGrid;
            if (dataGrid != null)
            {
                // Single-selection grids skip the row handlers, because a press there can never
                // land on one of several selected rows.
                if (dataGrid.SelectionMode != DataGridSelectionMode.Single)
                {
                    dataGrid.LoadingRow += grid_LoadingRow;
                    dataGrid.UnloadingRow += grid_UnloadingRow;
                }
            }
        }

        private static void DragCursorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldCursor = e.OldValue as Cursor;
            if (oldCursor != null)
            {
                oldCursor.Dispose();
            }
        }

        private static void NewDropWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldWindow = e.OldValue as DragDropWindow;
            if (oldWindow != null)
            {
                oldWindow.Close();
            }
        }

        private static void Unloaded(object sender, RoutedEventArgs e)
        {
            var source = sender as FrameworkElement;

            // Cleanup applies only to CellViewBase elements that still have IsDragSource set; any
            // other source keeps its handlers after it unloads.
            if (source == null)
                return;

            // This behaviour was set using IsDragSourceChanged. Unhook anything that might have
            // keyed off that event.

            if (!GetIsDragSource(source))
                return;

            // Only do this clean up for CellViews.
            if (!(sender is CellViewBase))
                return;

            // Clearing these properties disposes the cursor and closes the drop window through
            // their change callbacks.
            SetDragStart(source, null);
            SetDragCursor(source, null);
            SetNewDropWindow(source, null);
            SetIsDragCanceled(source, false);

            source.Unloaded -= Unloaded;
            source.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            source.MouseLeftButtonDown -= MouseLeftButtonDown;
            source.MouseMove -= MouseMove;
            source.GiveFeedback -= GiveFeedback;
            source.QueryContinueDrag -= QueryContinueDrag;

            // Drops the logoff registration that MouseMove may have made for this element.
            Messenger.Default.Unregister<UserLogoffMessage>(source);

            var dataGrid = source as DataGrid;
            if (dataGrid != null)
            {
                dataGrid.LoadingRow -= grid_LoadingRow;
                dataGrid.UnloadingRow -= grid_UnloadingRow;
            }
        }

        private static void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The start point is measured relative to e.Source, which is the element MouseMove
            // later reads it from.
            var relativeTo = e.Source as IInputElement;

            if (relativeTo != null && IsValidOriginalSource(e.OriginalSource))
            {
                var source = sender as FrameworkElement;

                if (source != null)
                {
                    if (IgnoreDragOperation(source))
                        return;

                    // The tunnelling press records the start point even while another drag is in
                    // progress; the bubbling handler below adds that check.
                    SetDragStart(source, e.GetPosition(relativeTo));
                }
            }
        }

        private static void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var relativeTo = e.Source as IInputElement;

            // Records a start point only when the drag manager reports no current drag source.
            if (relativeTo != null && IsValidOriginalSource(e.OriginalSource) && _dragDropManager.CurrentDragSource == null)
            {
                var source = sender as FrameworkElement;

                if (source != null)
                {
                    if (IgnoreDragOperation(source))
                        return;

                    SetDragStart(source, e.GetPosition(relativeTo));
                }
            }
        }

        private static void MouseMove(object sender, MouseEventArgs e)
        {
            // Reads the global mouse state, so moving without the left button held can never start
            // a drag.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                return;

            var source = e.Source as FrameworkElement;
            var originalSource = e.OriginalSource as UIElement;

            if (source == null || GetDragStart(source) == null)
                return;

            // Leave textbox select text to user.
            if (originalSource is TextBoxBase || !IsValidOriginalSource(e.OriginalSource))
                return;

            var originalDependencyObject = e.OriginalSource as DependencyObject;
            if (originalDependencyObject != null)
            {
                if (GetHandlesOwnDragEvents(originalDependencyObject))
                    return;
            }

            // Determine if we have actually moved far enough to be considered dragging.
            var start = GetDragStart(source).Value;
            var current = e.GetPosition(source);

            // A drag starts once either axis reaches its minimum distance. For example, with both
            // minimums at 4, moving from (10,10) to (12,13) returns here, while moving to (15,10)
            // continues.
            if (Math.Abs(current.X - start.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(current.Y - start.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            // The element's DataContext must implement IDragSource and agree to start the drag.
            var dragSource = source.DataContext as IDragSource;
            if (dragSource == null || !dragSource.CanStartDrag(source))
                return;

            // Checked again at move time, so a suppression window set after the press still blocks
            // the drag.
            if (IgnoreDragOperation(source))
                return;

            SetDragCursorOffset(source, current);

            var template = GetDragTemplate(source);
            var context = GetDragContext(source);
            // With a DragTemplate the cursor is built from the template and DragContext, centred
            // at the current point; otherwise it is built from the element itself, using the point
            // truncated to integers.
            if (template != null)
                SetDragCursor(source, CursorHelper.CreateCursor(
                                                    template, context, PlacementMode.Center, current));
            else
                SetDragCursor(source, CursorHelper.CreateCursor(
                                                    source, (int)current.X, (int)current.Y));

            var parentWindow = source.FindVisualParent<Window>();
            // The drop window takes the parent window's size, unless the Prime view lives in that
            // window.
            var windowWidth = parentWindow.Width;
            var windowHeight = parentWindow.Height;
            var isPrimeWindow = false;

            if (parentWindow is PrimeWindow)
            {
                isPrimeWindow = true;
            }
            else
            {
                var tabWindow = parentWindow as TabWindow;
                if (tabWindow?.ViewModel != null && tabWindow.ViewModel.IsPrimeDockedHere)
                {
                    isPrimeWindow = true;
                }
            }

            // The size becomes a centred fraction of the primary screen; for example, 1920 by 1080
            // with a setting of 0.5 gives 960 by 540.
            if (isPrimeWindow)
            {
                var rectTotal = new Rectangle(0, 0, 0, 0)
                {
                    Width = (int)SystemParameters.PrimaryScreenWidth, 
                    Height = (int)SystemParameters.PrimaryScreenHeight
                };

                Rectangle smallerRect = GetPercentageOfRect(rectTotal, Properties.Settings.Default.DefaultTabAsPercentOfScreen);

                windowWidth = smallerRect.Width;
                windowHeight = smallerRect.Height;
            }

            // Registered per source element and removed in the finally block below, so a logoff
            // only marks this drag as cancelled.
            Messenger.Default.Register<UserLogoffMessage>(source, msg =>
            {
                //UserLogin happens asynchronously, so unregistering the message makes drag and dropping not let you select a new camera if you are not allowed 
                //to drag. Instead allow drag if still within the window, and set a new variable to shut off the drag-drop after it's completed.
                //UserLogoffMessage if it is sent, also shut off the dragging.
                SetIsDragCanceled(source, true);
            });

            // The window is created hidden; GiveFeedback shows it while no target accepts the
            // drop.
            var dropWindow = new DragDropWindow(source, windowWidth, windowHeight);
            SetNewDropWindow(source, dropWindow);

            SeDragObject dragObject = new SeDragObject(dragSource.GetDragObjectType(),
                                                    dragSource.GetDragObject(source));
            var effect = DragDropEffects.None;
            _currentDragObject = dragObject;
            try
            {
                // Inform drop targets of the drag-drop operation
                Messenger.Default.Send(new NotifyDropTargetsMessage(source, dragObject));
                try
                {
                    // DoDragDrop blocks in a nested message loop until the drop or the cancel, so
                    // GiveFeedback and QueryContinueDrag run during this call.
                    effect = System.Windows.DragDrop.DoDragDrop(source, dragObject,
                                                 DragDropEffects.Copy | DragDropEffects.Move);
                }
                finally
                {
                    // The parameterless message tells drop targets the drag is over, and it is
                    // sent even if DoDragDrop throws.
                    Messenger.Default.Send(new NotifyDropTargetsMessage());
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                // DragCompleted runs only when Escape has not cleared the shared object and no
                // logoff cancelled the drag. The placement is read before clearing NewDropWindow
                // closes the window.
                if (_currentDragObject == dragObject && !GetIsDragCanceled(source))
                {
                    var dropWindow1 = dropWindow.GetPlacement();
                    dragSource.DragCompleted(effect, dragObject, dropWindow1);
                }
                // All per-drag state is reset on every path; clearing the cursor and window
                // properties disposes and closes them through their callbacks.
                _currentDragObject = null;
                CursorHelper.OverrideCursor(null);
                SetDragStart(source, null);
                SetDragCursor(source, null);
                SetNewDropWindow(source, null);
                Messenger.Default.Unregister<UserLogoffMessage>(source);
                SetIsDragCanceled(source, false);

                // Marks the move as handled so enclosing drag sources do not begin a second drag
                // for the same gesture.
                e.Handled = true;
            }
        }

        private static bool IgnoreDragOperation(FrameworkElement source)
        {
            DateTime? ignoreDragUntilUtc = GetIgnoreDragUntilUtc(source);
            // A null value never suppresses; a value two seconds in the future suppresses until
            // that moment passes.
            return ignoreDragUntilUtc.HasValue && DateTime.UtcNow < ignoreDragUntilUtc.Value;
        }

        public static Rectangle GetPercentageOfRect(Rectangle rect, double percent)
        {
            // Shrinks the rectangle around its centre. For example, (0,0,1920,1080) at 0.5 gives
            // width 960 and X (1920−960)/2 = 480, and height 540 with Y 270. Rectangle is a
            // struct, so the caller's copy is unchanged.
            rect.X = rect.Left + (rect.Width - (int)(rect.Width * percent)) / 2;
            rect.Y = rect.Top + (rect.Height - (int)(rect.Height * percent)) / 2;
            rect.Width = (int)(rect.Width * percent);
            rect.Height = (int)(rect.Height * percent);

            return rect;
        }

        private static void GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            var source = sender as FrameworkElement;
            if (source == null)
                return;

            var cursor = GetDragCursor(source);
            var dropWindow = GetNewDropWindow(source);

            // Feedback is only customised while a drag started by MouseMove still has its cursor
            // and window.
            if (cursor == null || dropWindow == null)
                return;

            // Move or Copy means a target accepts the drop, so the floating window is hidden; Hide
            // runs only while the window reports IsActive.
            if (e.Effects == DragDropEffects.Move || e.Effects == DragDropEffects.Copy)
            {
                CursorHelper.SetFeedbackCursor(e, cursor);
                if (dropWindow.IsActive)
                {
                    dropWindow.Hide();
                }
            }
            else if (e.Effects == DragDropEffects.None || e.Effects == DragDropEffects.Scroll)
            {
                CursorHelper.SetFeedbackCursor(e, cursor);
                if (GetShowDropWindow(source) && !dropWindow.IsActive)
                {
                    dropWindow.UpdateWindowLocation();
                    dropWindow.Show();
                }
            }
            else
            {
                // Any other effect, including combined flags such as Copy|Move, passes a null
                // cursor to SetFeedbackCursor.
                CursorHelper.SetFeedbackCursor(e, null);
            }

            // Marking the event handled keeps WPF's default drag cursors from overriding the one
            // just set.
            e.Handled = true;
        }

        private static void QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed)
            {
                // Clearing the shared object is what makes MouseMove's finally block skip
                // DragCompleted after Escape.
                _currentDragObject = null; // halt drag/drop operation
                e.Action = DragAction.Cancel;
                return;
            }

            var source = sender as FrameworkElement;
            if (source == null)
                return;

            var dropWindow = GetNewDropWindow(source);
            if (dropWindow == null)
                return;

            // While the left button is held the drag continues and the window follows the cursor;
            // on release it drops, unless a logoff cancelled it.
            if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != 0)
            {
                if (GetShowDropWindow(source))
                {
                    dropWindow.UpdateWindowLocation();
                }
                e.Action = DragAction.Continue;
            }
            else if (GetIsDragCanceled(source))
            {
                e.Action = DragAction.Cancel;
            }
            else
            {
                e.Action = DragAction.Drop;
            }

            e.Handled = true;
        }

        #endregion

        #region DataGrid Selection Fix

        /// <summary>
        /// These two functions handle the MouseDown and MouseUp more properly.
        /// They wait until the mouse is up in order to handle highlighting properly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Handlers are attached as each row container is loaded and detached when it unloads,
            // so a recycled row is never hooked twice.
            e.Row.PreviewMouseLeftButtonDown += Row_PreviewMouseLeftButtonDown;
            e.Row.PreviewMouseLeftButtonUp += Row_PreviewMouseLeftButtonUp;
        }

        private static void grid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.PreviewMouseLeftButtonDown -= Row_PreviewMouseLeftButtonDown;
            e.Row.PreviewMouseLeftButtonUp -= Row_PreviewMouseLeftButtonUp;
        }

        private static void Row_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IgnoreMouseEvent(e))
                return;

            DataGridRow dr = (DataGridRow)sender;

            DataGrid dg = dr.FindVisualParent<DataGrid>();
            if (dg == null) 
            {
                Log.Debug("Could not locate parent DataGrid.");
                return;
            }

            var keyControlDown = (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;
            var keyShiftDown = (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift;

            // Cleared on every press, so a value left from an earlier press never applies to this
            // one.
            dg.SetValue(ToSelectItemOnMouseUpProperty, null);

            //To fix selecting items above the only selected item. No Selection items will trigger a false.
            if (e.ClickCount == 1 && !keyControlDown && !keyShiftDown && dg.SelectionMode != DataGridSelectionMode.Single)
            {
                if (dg.SelectedItems.Contains(dr.Item))
                {
                    e.Handled = true;
                    dg.SetValue(ToSelectItemOnMouseUpProperty, dr.Item);
                    return;
                }
            }

            dg.SetValue(ToSelectItemOnMouseUpProperty, null);
        }


        private static void Row_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IgnoreMouseEvent(e))
                return;

            DataGridRow dr = (DataGridRow)sender;

            DataGrid dg = dr.FindVisualParent<DataGrid>();
            if (dg == null)
            {
                Log.Debug("Could not locate parent DataGrid.");
                return;
            }

            object toSelectItem = dg.GetValue(ToSelectItemOnMouseUpProperty);

            // Acts only when the release lands on the same row whose item was remembered on press.
            if (dr.Item == toSelectItem)
            {
                if (dg.SelectedItem == toSelectItem)
                {
                    // Clearing the selection first when the item is already the SelectedItem makes
                    // the assignment below register as a change.
                    dg.SelectedItem = null;
                }

                dg.SelectedItem = toSelectItem;
                SetSelectedRow(dr, dg);
            }

            dg.SetValue(ToSelectItemOnMouseUpProperty, null);
        }

        private static bool IgnoreMouseEvent(MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as UIElement;

            // Both row handlers skip events whose original source has DisableDragHelper set
            // through UXGHelper.
            if (originalSource != null && UXGHelper.GetDisableDragHelper(originalSource))
                return true;

            return false;
        }

        private static void SetSelectedRow(DataGridRow dr, DataGrid grid)
        {
            // Until the row containers exist, the first cell cannot be found, so the selection
            // update is skipped.
            if (grid.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return;

            // Get the cell for further determination of selection type for correct model updating.
            var cell =
                (DataGridCell)dr.GetVisualChild<DataGridCellsPresenter>()
                                .ItemContainerGenerator.ContainerFromIndex(0);

            dr.Focusable = true;
            dr.IsSelected = true;
            dr.Focus();

            System.Type type = typeof(DataGrid);
            try
            {
                // Calls DataGrid's non-public HandleSelectionForCellInput through reflection with
                // the first cell and three false flags. Any exception from the lookup or the call
                // is logged, and the row selection set above stays in place.
                type.GetMethod("HandleSelectionForCellInput",
                               BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { cell, false, false, false });
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }
        #endregion
    }
}
