/*
 * Extends DataGrid into a timeline view with two code-built columns, one for row names and one for
 * a time track, and keeps TimelineWidth sized from the visible viewport. Loaded creates the
 * columns once and hooks the trim-mode buttons and size changes. It also cancels bring-into-view
 * scrolling, gives the items' default collection view a live sort and queues a width update.
 * Unloaded removes the size and button handlers. Width updates follow load, resizes and
 * DataContext changes while loaded, each setting TimelineWidth to three times the measured width.
 * The remaining dependency properties hold values for bindings and here only set layout flags or
 * log.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl {
    public class TimelineControl : DataGrid {
        // CONSTANTS
        static readonly double MIN_WIDTH = 200;
        /// <summary>
        /// MIN_RANGE and MAX_RANGE serve only as the defaults of MinDuration and MaxDuration;
        /// MIN_WIDTH is likewise only the starting TimelineWidth before the first measurement.
        /// </summary>
        static TimeSpan MIN_RANGE = TimeSpan.FromMinutes(1);
        // min cell size
        private static TimeSpan MAX_RANGE = TimeSpan.FromDays(365.25);
        // leap year safe value
        //
        // STATICS/PROPERTIES
        //
        private const string CellIndexPropertyName = "CellDefinition";
        /// <summary>
        /// Its change callback is empty, so assigning a manager changes nothing inside this class;
        /// the value is only stored for bindings.
        /// </summary>
        public static readonly DependencyProperty PlaybackManagerProperty =
            DependencyProperty.Register("PlaybackManager", typeof(ISyncPlaybackManager), typeof(TimelineControl),
                new FrameworkPropertyMetadata(null, PlaybackManagerChanged));

        public ISyncPlaybackManager PlaybackManager
        {
            get => (ISyncPlaybackManager)GetValue(PlaybackManagerProperty);
            set => SetValue(PlaybackManagerProperty, value);
        }

        static void PlaybackManagerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs) {

        }

        /// <summary>
        /// Defaults to DateTimeRange.MinValue; a new range only invalidates measure, since nothing
        /// in this class reads it.
        /// </summary>
        public static readonly DependencyProperty RangeProperty =
            DependencyProperty.Register("Range", typeof(DateTimeRange), typeof(TimelineControl),
                new FrameworkPropertyMetadata(DateTimeRange.MinValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public DateTimeRange Range
        {
            get => (DateTimeRange)GetValue(RangeProperty);
            set => SetValue(RangeProperty, value);
        }

        /// <summary>
        /// The default is computed once when the static metadata is created, so every control
        /// starts with the UTC time of type initialization, not of its own construction.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty =
            DependencyProperty.Register("CurrentTime", typeof(DateTime), typeof(TimelineControl),
                new FrameworkPropertyMetadata(DateTime.UtcNow, FrameworkPropertyMetadataOptions.AffectsArrange));

        public DateTime CurrentTime
        {
            get => (DateTime)GetValue(CurrentTimeProperty);
            set => SetValue(CurrentTimeProperty, value);
        }

        /// <summary>
        /// AffectsParentMeasure makes each change invalidate the parent's measure; the change
        /// callback only logs old and new values.
        /// </summary>
        public static readonly DependencyProperty TimelineWidthProperty =
            DependencyProperty.Register(
                "TimelineWidth", typeof(double), typeof(TimelineControl),
                new FrameworkPropertyMetadata(MIN_WIDTH, FrameworkPropertyMetadataOptions.AffectsParentMeasure, TimelineWidthChanged));

        public double TimelineWidth
        {
            get => (double)GetValue(TimelineWidthProperty);
            set => SetValue(TimelineWidthProperty, value);
        }

        public static readonly DependencyProperty ZoomIsEnabledProperty =
            DependencyProperty.Register(
                "ZoomIsEnabled", typeof(bool), typeof(TimelineControl),
                new FrameworkPropertyMetadata(true));

        public bool ZoomIsEnabled
        {
            get => (bool)GetValue(ZoomIsEnabledProperty);
            set => SetValue(ZoomIsEnabledProperty, value);
        }

        /// <summary>
        /// Read-only outside the class: only this class or subclasses can set it through the key,
        /// and it stays null until the first Loaded builds the columns.
        /// </summary>
        public static readonly DependencyPropertyKey NameColumnPropertyKey =
            DependencyProperty.RegisterReadOnly(
                nameof(NameColumn), typeof(DataGridTemplateColumn), typeof(TimelineControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty NameColumnProperty = NameColumnPropertyKey.DependencyProperty;

        public DataGridTemplateColumn NameColumn
        {
            get => (DataGridTemplateColumn)GetValue(NameColumnProperty);
            protected set => SetValue(NameColumnPropertyKey, value);
        }

        public static readonly DependencyPropertyKey TimelineColumnPropertyKey =
            DependencyProperty.RegisterReadOnly(
                nameof(TimelineColumn), typeof(DataGridTemplateColumn), typeof(TimelineControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty TimelineColumnProperty = TimelineColumnPropertyKey.DependencyProperty;

        public DataGridTemplateColumn TimelineColumn
        {
            get => (DataGridTemplateColumn)GetValue(TimelineColumnProperty);
            protected set => SetValue(TimelineColumnPropertyKey, value);
        }

        public static readonly DependencyProperty DropIndexProperty =
            DependencyProperty.Register(
                nameof(DropIndex), typeof(int), typeof(TimelineControl),
                new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender, OnDropIndexChanged));

        public int DropIndex
        {
            get => (int)GetValue(DropIndexProperty);
            set => SetValue(DropIndexProperty, value);
        }

        public static readonly DependencyProperty CurrentClipTrimModeProperty =
            DependencyProperty.Register(
                nameof(CurrentClipTrimMode), typeof(ClipTrimMode), typeof(TimelineControl), new FrameworkPropertyMetadata(ClipTrimMode.Normal));

        public ClipTrimMode CurrentClipTrimMode
        {
            get => (ClipTrimMode)GetValue(CurrentClipTrimModeProperty);
            set => SetValue(CurrentClipTrimModeProperty, value);
        }

        private ToggleButton _trimModeNormalButton;
        private ToggleButton _trimModeToggleButton;
        private TimelineScrollViewer _timelineScrubber;

        /// <summary>
        /// OnApplyTemplate normally fills the field from the DG_ScrollViewer part. If that part is
        /// missing or of another type, the first TimelineScrollViewer descendant is searched for
        /// and cached. It can still return null when no such descendant exists.
        /// </summary>
        internal TimelineScrollViewer TimelineScrubber {
            get {
                if (_timelineScrubber == null) {
                    _timelineScrubber = this.FindVisualChildren<TimelineScrollViewer>().FirstOrDefault();
                }
                return _timelineScrubber;
            }
        }

        public static readonly DependencyProperty MaxDurationProperty =
            DependencyProperty.Register(
                "MaxDuration", typeof(TimeSpan), typeof(TimelineControl),
                new FrameworkPropertyMetadata(MAX_RANGE, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public TimeSpan MaxDuration
        {
            get => (TimeSpan)GetValue(MaxDurationProperty);
            set => SetValue(MaxDurationProperty, value);
        }

        public static readonly DependencyProperty MinDurationProperty =
            DependencyProperty.Register(
                "MinDuration", typeof(TimeSpan), typeof(TimelineControl),
                new FrameworkPropertyMetadata(MIN_RANGE, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public TimeSpan MinDuration
        {
            get => (TimeSpan)GetValue(MinDurationProperty);
            set => SetValue(MinDurationProperty, value);
        }

        /// <summary>
        /// Only wires lifecycle events; columns, handlers and sorting are set up in Loaded, which
        /// uses the applied template and the ItemsSource.
        /// </summary>
        public TimelineControl() {
            Loaded += TimelineControl_Loaded;
            Unloaded += TimelineControl_Unloaded;
            DataContextChanged += TimelineControl_DataContextChanged;
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            _timelineScrubber = GetTemplateChild("DG_ScrollViewer") as TimelineScrollViewer;
        }

        /// <summary>
        /// Runs on every Loaded event. If the control is unloaded and loaded again, the columns are
        /// kept and the handlers are attached again.
        /// </summary>
        private void TimelineControl_Loaded(object sender, RoutedEventArgs e) {
            // Paired with the removal in Unloaded so a reload does not stack a second size
            // handler.
            SizeChanged += TimelineControl_SizeChanged;

            // header style indicates that mouse interactions should always go to DataGrid
            Style timelineHeaderStyle = Application.Current.Resources["TimelineHeaderStyle"] as Style;
            // A missing resource key gives null from the dictionary, so the column simply gets no
            // header style.
            Style timelineRulerHeaderStyle = Application.Current.Resources["TimelineRulerHeaderStyle"] as Style;

            // Stops the two columns from being added again on later Loaded events; they are
            // appended to any existing columns, name column first.
            if (NameColumn == null) {
                // Reads the control's own Style.Resources directly, so Style must be set by load
                // time; a missing key only yields a null template or selector.
                var column = new DataGridTemplateColumn {
                    Width = DataGridLength.Auto, // set width to DataGridLengthUnitType.Auto
                    HeaderStyle = timelineHeaderStyle,
                    HeaderTemplate = Style.Resources["DataSourceHeader"] as DataTemplate, // unsure why this is necessary
                    CellTemplateSelector = Style.Resources["DataSourceCellSelector"] as DataTemplateSelector
                };
                Columns.Add(column);
                NameColumn = column;

                column = new DataGridTemplateColumn {
                    Width = DataGridLength.Auto, // set width to DataGridLengthUnitType.Auto
                    HeaderStyle = timelineRulerHeaderStyle,
                    HeaderTemplate = Style.Resources["TimelineHeader"] as DataTemplate, // unsure why this is necessary
                    CellTemplateSelector = Style.Resources["TimelineCellSelector"] as DataTemplateSelector
                };
                Columns.Add(column);
                TimelineColumn = column;
            }

            // Both trim buttons are optional template parts looked up on each load; a missing one
            // just gets no click handler.
            _trimModeNormalButton = GetTemplateChild("TrimModeNormalButton") as ToggleButton;
            if (_trimModeNormalButton != null) {
                _trimModeNormalButton.Click += TrimModeNormalButton_Click;
            }

            _trimModeToggleButton = GetTemplateChild("TrimModeToggleButton") as ToggleButton;
            if (_trimModeToggleButton != null) {
                _trimModeToggleButton.Click += TrimModeToggleButton_Click;
            }

            // Marking the request handled stops the enclosing scroll viewer from scrolling to
            // bring focused or selected cells into view.
            ScrollContentPresenter scrollPresenter = this.FindVisualChildren<ScrollContentPresenter>().FirstOrDefault();
            if (scrollPresenter != null) {
                scrollPresenter.RequestBringIntoView += CancelRequestBringIntoView;
            }

            // Direct cast, so a default view that is not a ListCollectionView throws; a null
            // ItemsSource gives a null view and skips sorting. An existing CustomSort is left in
            // place. Live sorting on the CellDefinition property re-sorts an item whenever that
            // property changes, not only on add or remove.
            _itemsSourceView = (ListCollectionView)CollectionViewSource.GetDefaultView(ItemsSource);
            if (_itemsSourceView != null && _itemsSourceView.CustomSort == null) {
                _itemsSourceView.CustomSort = new Tab.CellIndexComparer();
                _itemsSourceView.IsLiveSorting = true;
                _itemsSourceView.LiveSortingProperties.Add(CellIndexPropertyName);
            }

            // Queued at Loaded priority so the widths are read after layout has sized the viewport
            // and scrollbar.
            Dispatcher.InvokeAsync(() => UpdateTimelineWidth(), DispatcherPriority.Loaded);
        }

        private void TimelineControl_Unloaded(object sender, RoutedEventArgs e) {
            SizeChanged -= TimelineControl_SizeChanged;

            if (_trimModeNormalButton != null) {
                _trimModeNormalButton.Click -= TrimModeNormalButton_Click;
            }
            if (_trimModeToggleButton != null) {
                _trimModeToggleButton.Click -= TrimModeToggleButton_Click;
            }
        }

        private void CancelRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// With a non-frozen viewport of 600 and a 17-wide vertical scrollbar showing,
        /// TimelineWidth becomes (600 + 17) * 3 = 1851. The equality check avoids a redundant set,
        /// which would re-measure the parent. Any exception, such as a null TimelineScrubber, is
        /// logged at debug level and leaves the width unchanged.
        /// </summary>
        private void UpdateTimelineWidth() {
            try {
                var newWidth = CalculateAvailableTimelineWidth() * 3;
                if (TimelineWidth != newWidth) {
                    TimelineWidth = newWidth;
                }
            }
            catch (Exception e) {
                Log.DebugException(e);
            }
        }

        readonly ActionDelayer _itemSortDelayer =
            new ActionDelayer(TimeSpan.FromMilliseconds(250), false, true);

        /// <summary>
        /// Default view of ItemsSource captured on the last Loaded.
        /// </summary>
        private ListCollectionView _itemsSourceView;

        private void TimelineControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Skipped before load, when the scrubber may not exist yet; Loaded queues its own
            // update.
            if (IsLoaded) UpdateTimelineWidth();
        }

        /// <summary>
        /// handle window resize to update availableWidth
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimelineControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            // Deferred through DispatchHelper at Loaded priority so the new viewport width is read
            // after the resize has been laid out.
            DispatchHelper.DispatchIfNeededAsync(this, () => UpdateTimelineWidth(), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// can use output conversion debugging
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void TimelineWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Log.Debug($"{e.OldValue} -> {e.NewValue}");
        }

        /// <summary>
        /// Adds any visible vertical scrollbar's width back onto the non-frozen viewport width.
        /// Throws if TimelineScrubber is null, which UpdateTimelineWidth catches.
        /// </summary>
        private double CalculateAvailableTimelineWidth() {
            var nonFrozenViewportWidth = TimelineScrubber.NonFrozenViewportWidth;

            // don't factor in the horizontal scroll bar since we only want to display the day
            // bar in the viewport to avoid scrolling right
            if (TimelineScrubber.Template.FindName("PART_VerticalScrollBar", TimelineScrubber)
                    is ScrollBar verticalScrollBar &&
                verticalScrollBar.ActualWidth > 0)
            {
                Log.Debug($"(nonfrozen)viewportWidth {nonFrozenViewportWidth} += vertical scrollbar width {verticalScrollBar.ActualWidth}");
                nonFrozenViewportWidth += verticalScrollBar.ActualWidth;
            }

            return nonFrozenViewportWidth;
        }

        /// <summary>
        /// Only logs the new index; redrawing comes from the AffectsRender flag, and the default
        /// index is -1.
        /// </summary>
        private static void OnDropIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var timelineControl = d as TimelineControl;
            if (timelineControl == null) {
                Log.Debug("null TimelineControl");
                return;
            }

            var val = (int)e.NewValue;
            Log.Debug($"{val}");
        }

        /// <summary>
        /// Both buttons assign a fixed mode rather than flipping it, so clicking the toggle button
        /// twice still leaves Toggled.
        /// </summary>
        private void TrimModeNormalButton_Click(object sender, RoutedEventArgs e) {
            CurrentClipTrimMode = ClipTrimMode.Normal;
        }

        private void TrimModeToggleButton_Click(object sender, RoutedEventArgs e) {
            CurrentClipTrimMode = ClipTrimMode.Toggled;
        }
    }
}
