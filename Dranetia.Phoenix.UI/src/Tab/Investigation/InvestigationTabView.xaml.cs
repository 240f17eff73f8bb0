/*
 * Code-behind for the investigation tab, tying its view model, playback bar, cell grid and
 * timeline layout together. On load, the playback bar's view model is linked to this tab's view
 * model and initialized. Each DataContext change moves the collection and property subscriptions
 * to the new view model, rebinds key commands and refocuses the cells. SetTimelineRowHeight sizes
 * the timeline row from the measured heights of its parts and the window, and runs again on resize
 * and when loading finishes. Mouse handlers select clicked cells, toggle the splitter between its
 * limits and move the header bar for full-screen mode.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.View;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Interaction logic for InvestigationTabView.xaml
    /// </summary>
    public partial class InvestigationTabView : TabTabItemViewBase
    {
        #region Members
        /// <summary>
        /// Resolved once per view instance and used only to select a cell on click.
        /// </summary>
        private readonly INavigationManager _navigationManager = CommonViewModelLocator.Resolve<INavigationManager>();
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InvestigationTabView"/> class.
        /// </summary>
        public InvestigationTabView()
        {
            InitializeComponent();
            DataContextChanged += TabView_DataContextChanged;
            Loaded += InvestigationTabView_Loaded;
            SizeChanged += InvestigationTabView_SizeChanged;
            // DataContextChanged is not raised for a DataContext that is already present, so key
            // bindings are applied here for that case.
            if (DataContext != null)
                KeyBindingCommandUtil.BindAll(DataContext, this);
        }

        private void InvestigationTabView_Loaded(object sender, RoutedEventArgs e)
        {
            // Both casts throw if either DataContext is of another type. The playback view model
            // is given this tab's view model before Initialize runs with this view's hash code.
            var viewModel = (TabViewModel)DataContext;
            var playbackViewModel = (Dranetia.Phoenix.UI.Tab.SyncPlayback.SyncPlaybackBarViewModelBase)InvestigationPlaybackBar.DataContext;
            playbackViewModel.CurrentTabViewModel = viewModel;
            playbackViewModel.Initialize(GetHashCode(), true);
        }

        private void TabView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the old view model first means a replaced view model no longer drives
            // this view through these handlers.
            var localOldViewModel = e.OldValue as InvestigationTabViewModel;
            if (localOldViewModel != null)
            {
                localOldViewModel.ObservableCellViewModels.CollectionChanged -=
                    CellViewModelsChanged;
                localOldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            var localNewViewModel = e.NewValue as InvestigationTabViewModel;
            if (localNewViewModel != null)
            {
                localNewViewModel.ObservableCellViewModels.CollectionChanged +=
                    CellViewModelsChanged;
                localNewViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }

            if (DataContext != null)
                KeyBindingCommandUtil.BindAll(DataContext, this);

            //Ensure key bindings get hooked through tab navigation
            Keyboard.Focus(TabCells);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(TabViewModel.CellMaximizedInfo)))
            {
                ShowHideMaximizedCell(TabCells, maximizedCellBorder);
            }
            else if (e.PropertyName.Equals(nameof(TabViewModel.IsFinishedLoading)) && ((InvestigationTabViewModel)DataContext).IsFinishedLoading)
            {
                SetTimelineRowHeight();
            }
        }

        private void InvestigationTabView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetTimelineRowHeight();
        }

        private void SetTimelineRowHeight()
        {

            // Each height stays 0 when its part is not found in the visual tree.
            double ltxTimelineTicksHight = 0;
            double dataGridHeaderHeight = 0;
            var ltxTimeline = TimelineDataSourcesControl.FindVisualChildren<Grid>()
                .FirstOrDefault(t => t.Name == "timelineFooter");

            if (ltxTimeline != null)
            {
                ltxTimelineTicksHight = ltxTimeline.ActualHeight;
                // Besides being measured, the footer is forced visible.
                ltxTimeline.Visibility = Visibility.Visible;
                
            }

            var dtgColumnHeaders = TimelineDataSourcesControl.FindVisualChildren<DataGridColumnHeadersPresenter>()
                                    .FirstOrDefault(t => t.Name == "PART_ColumnHeadersPresenter");

            if (dtgColumnHeaders != null)
            {
                dataGridHeaderHeight = dtgColumnHeaders.ActualHeight;
            }
          

            var playbackBarHeight = InvestigationPlaybackBar.ActualHeight;
            double windowHeight = 0;
            var window = this.FindVisualParent<Window>();
            
            if (window != null)
            {
                windowHeight = window.ActualHeight;
            }

            var rowHeights = new System.Collections.Generic.List<double>();
            // Without an ItemsSource the row sizes are left untouched.
            if (TimelineDataSourcesControl.ItemsSource != null)
            {
                foreach (var dataSource in TimelineDataSourcesControl.ItemsSource)
                {
                    // ContainerFromItem yields no row for items without a generated container,
                    // such as virtualized off-screen rows, so those are left out of the sum.
                    if (TimelineDataSourcesControl.ItemContainerGenerator.ContainerFromItem(dataSource) is
                        DataGridRow
                        row)
                    {
                        rowHeights.Add(row.ActualHeight);
                    }
                }

                // Fixed gap added to both height totals.
                var spacingBetweenPlaybackbarAndTimeline = 7.0;

                // Example: three rows of 24 give 72; with a footer of 20, a header of 25, a bar of
                // 40 and the gap of 7, the total is 164. The one-row minimum is 24+20+25+40+7=116.
                var totalHeightOfAllRows = rowHeights.Sum() + ltxTimelineTicksHight + dataGridHeaderHeight + playbackBarHeight +
                    spacingBetweenPlaybackbarAndTimeline;

                var minimumHeightForOneRow = rowHeights.FirstOrDefault() + ltxTimelineTicksHight + dataGridHeaderHeight + playbackBarHeight +
                    spacingBetweenPlaybackbarAndTimeline;

                // Caps the row at half the window. In a 300-high window 150 < 164, so MaxHeight
                // becomes 150, and in a 600-high window it stays 164. With no Window ancestor,
                // windowHeight is 0 and so is the cap.
                if (windowHeight / 2 < totalHeightOfAllRows)
                {
                    timelineRowDefinition.MaxHeight = windowHeight / 2;
                }
                else
                {
                    timelineRowDefinition.MaxHeight = totalHeightOfAllRows;
                }

                // Keeps room for the first row. With no realized rows, FirstOrDefault gives 0 and
                // only the fixed parts count.
                timelineRowDefinition.MinHeight = minimumHeightForOneRow;

                // Only an Auto height is replaced, so a height already set by dragging or
                // double-clicking the splitter survives later recalculations.
                if (timelineRowDefinition.Height == GridLength.Auto)
                {
                    timelineRowDefinition.Height = new GridLength(totalHeightOfAllRows);
                }

                // The data grid gets the row's cap minus the playback bar, for example 150 − 40 =
                // 110.
                TimelineDataSourcesControl.MaxHeight =
                    timelineRowDefinition.MaxHeight - playbackBarHeight;

            }
        }
        #endregion
        #region gridSplitter

      
        private void GridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            CursorHelper.OverrideCursor(Cursors.SizeNS);
        }

        private void GridSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            CursorHelper.OverrideCursor(Cursors.Arrow);
        }
        #endregion

        #region Event Handlers
        public void CellViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Refocuses the cell grid after any change to the cell list, going through
            // DispatchHelper.DispatchIfNeeded with this view.
            DispatchHelper.DispatchIfNeeded(this, () => Keyboard.Focus(TabCells));
        }

        private void TabCells_MouseClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            Log.Debug(string.Format("sender={0} origSource={1}", sender, mouseButtonEventArgs.OriginalSource));


            // Hit-tests TabCells at the click point, and a click that hits nothing is ignored.
            var result = VisualTreeHelper.HitTest(TabCells, mouseButtonEventArgs.GetPosition(TabCells));
            if (result == null)
            {
                return;
            }

            // Walks up from the hit visual: the first predicate compares against TabCells, and the
            // second picks out a CellViewBase.
            var control =
                result.VisualHit.FindAncestor(
                    parent => Equals(parent, TabCells),
                    child => child is CellViewBase
                    ) as CellViewBase;

            // control is null when the click is not inside a cell view.
            if (control == null)
            {
                return;
            }

            // The cell's index comes from its view model's CellDefinition and is passed to
            // SelectCell with false.
            uint index = ((CellViewModelBase)control.DataContext).CellDefinition.Index;
            var viewModel = (TabViewModel)DataContext;

            _navigationManager.SelectCell(index, viewModel, false);

            // Focus returns to TabCells so its key bindings keep working after the click.
            Keyboard.Focus(TabCells);
        }

        private void GridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles between the limits: with Min 116 and Max 164, a row at 164 drops to 116,
            // while one at 130 jumps to 164. The exact equality test means a height a fraction
            // below Max goes to Max.
            if (timelineRowDefinition.ActualHeight == timelineRowDefinition.MaxHeight)
            {
                timelineRowDefinition.Height = new GridLength(timelineRowDefinition.MinHeight);
            }
            else if (timelineRowDefinition.ActualHeight >= timelineRowDefinition.MinHeight)
            {
                timelineRowDefinition.Height = new GridLength(timelineRowDefinition.MaxHeight);
            }
        }

        /// <summary>
        /// Fires when the BindingWatcher behavior intercepts a change of binding value.
        /// Handles IsFullScreenTabMode "changes" and hides/makes visible the tab header bar.
        /// </summary>
        private void IsFullScreenTabModePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool leave the header where it is.
            if (e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                    MoveHeaderBarTo(slideDownHeaderPanel.slideDownHeaderPlaceholder);
                else
                    MoveHeaderBarTo(fixedHeaderPlaceholder);
            }
        }

        private void MoveHeaderBarTo(FrameworkElement placeholder)
        {
            // Does nothing when the bar already sits in the placeholder. Otherwise it is detached
            // from its current parent first, since a WPF element can have only one parent.
            if (tabHeaderBar.Parent != placeholder)
            {
                tabHeaderBar.Parent?.RemoveChild(tabHeaderBar);
                placeholder.AddChild(tabHeaderBar);
            }
        }
        #endregion
    }
}
