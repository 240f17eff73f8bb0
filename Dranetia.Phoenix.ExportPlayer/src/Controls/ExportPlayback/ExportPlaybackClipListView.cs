/*
 * Shows export clips in the template's ListBox and turns pointer input on it into two outcomes: a
 * ClipSelected event, routed through a delayer, after a click on a clip, and a drag-and-drop of
 * the clip model once the pointer moves far enough with the left button held. Mouse-down records
 * where a press on an item began, and mouse-move measures from that point to decide when to start
 * the drag. While the drag runs, give-feedback shows a cursor built from the dragged item. All
 * hit-testing uses the ListBox found in OnApplyTemplate, so the template must be applied before
 * input arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.Controls.ExportPlayback 
{
    class ExportPlaybackClipListView : Control
    {
        private readonly ActionDelayer _clipSelectedDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(300), false, true);

        static ExportPlaybackClipListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExportPlaybackClipListView), new FrameworkPropertyMetadata(typeof(ExportPlaybackClipListView)));
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ExportPlaybackClipListView));
        public IEnumerable ItemsSource { get { return GetValue(ItemsSourceProperty) as IEnumerable; } set { SetValue(ItemsSourceProperty, value); } }

        private System.Windows.Controls.ListBox _listbox;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply a ListBox named PART_itemContainer; if it is absent or of
            // another type, the cast yields null and the next line throws.
            _listbox = GetTemplateChild("PART_itemContainer") as System.Windows.Controls.ListBox;
            _listbox.MouseLeftButtonUp += ListBox_ItemSelected;
        }

        private void ListBox_ItemSelected(object sender, MouseButtonEventArgs e)
        {
            var clip = GetClickedClip(e);
            if (clip != null)
            {
                // The clip is taken from the pointer now, but SelectedItem is read only when the
                // delayer runs the callback, so no event is raised if nothing is selected at that
                // moment.
                _clipSelectedDelayer.Execute(() =>
                {
                    if (_listbox.SelectedItem != null && ClipSelected != null)
                    {
                        ClipSelected(this, new ClipSelectedEventArgs { Clip = clip });
                    }
                });
            }
        }

        private ExportClipModel GetClickedClip(MouseEventArgs e)
        {
            return GetClipFromListBoxItem(GetClickedListBoxItem(e));
        }

        private static ExportClipModel GetClipFromListBoxItem(ListBoxItem clickedListBoxItem)
        {
            return clickedListBoxItem?.DataContext as ExportClipModel;
        }

        /// <summary>
        /// Hit-tests the ListBox at the pointer and climbs to the enclosing ListBoxItem; a point on
        /// no item gives null.
        /// </summary>
        private ListBoxItem GetClickedListBoxItem(MouseEventArgs e)
        {
            var position = e.GetPosition(_listbox);
            var element = _listbox.InputHitTest(position) as DependencyObject;
            return element?.FindVisualParent<ListBoxItem>();
        }

        internal void ScrollIntoView(ExportClipModel clip)
        {
            if(_listbox != null) { _listbox.ScrollIntoView(clip); }
        }

        private Point? _mouseDownCoord;
        /// <summary>
        /// Records the press point in root coordinates only when it lands on an item; a press
        /// elsewhere clears it, so a later move cannot start a drag.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var clickedListBoxItem = GetClickedListBoxItem(e);
            if (clickedListBoxItem != null)
            {
                _mouseDownCoord = e.GetPosition(null);
            }
            else
            {
                _mouseDownCoord = null;
            }
        }

        private Cursor _customCursor;
        private readonly Brush _darkGrayBrush = Application.Current.FindResource("ExpandedListBackgroundHoverColorBrush") as Brush;
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!_mouseDownCoord.HasValue)
            {
                return;
            }

            var curPosition = e.GetPosition(null);
            // Only the absolute parts of this vector matter. If the system minimum is 4 pixels, a
            // move from (100,50) to (103,50) gives 3 and does nothing, while a move to (105,50)
            // gives 5 and starts a drag.
            var diff = _mouseDownCoord.Value - curPosition;


            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    //mouse down moved enough to consider this a drag. 
                    var clickedListBoxItem = GetClickedListBoxItem(e);
                    // The dragged item is the one under the pointer now, not the one pressed; if
                    // the pointer has moved off every item, no drag starts.
                    if (clickedListBoxItem == null)
                    {
                        return;
                    }

                    var model = GetClipFromListBoxItem(clickedListBoxItem);

                    // The cursor kept in _customCursor is what OnGiveFeedback shows while
                    // DoDragDrop runs.
                    using (_customCursor = CursorHelper.CreateCursor(clickedListBoxItem, 5, 5, true, _darkGrayBrush))
                    {
                        try
                        {
                            try
                            {
                                var dataObj = new DataObject();
                                // The data format is the model's runtime type, so a drop target
                                // must ask for that type. A DataContext that is not a clip leaves
                                // model null, and the exception this causes is logged below.
                                dataObj.SetData(model.GetType(), model);
                                DragDrop.DoDragDrop(this, dataObj, DragDropEffects.Copy | DragDropEffects.Move);
                            }
                            catch (Exception exc)
                            {
                                Log.WarnException("Error during drag/drop", exc);
                            }
                        }
                        finally
                        {
                            e.Handled = true;
                            // Runs even when the drag fails, so the override cursor is cleared and
                            // the move is marked handled.
                            CursorHelper.OverrideCursor(null);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Before any drag has made a custom cursor, the event is left unhandled and default
        /// feedback applies.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            if (_customCursor == null)
            {
                return;
            }

            if (e.Effects.HasFlag(DragDropEffects.Move))
            {
                CursorHelper.SetFeedbackCursor(e, _customCursor);
            }
            else if (e.Effects.HasFlag(DragDropEffects.None))
            {
                CursorHelper.SetFeedbackCursor(e, _customCursor);
            }

            e.Handled = true;
        }

        public event EventHandler<ClipSelectedEventArgs> ClipSelected;
    }
}
