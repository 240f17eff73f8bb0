using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.View
{
    /// <summary>
    /// Base view for a tab that can lift one cell out of its grid slot into a tab-level border and
    /// later put it back in the same slot.
    /// </summary>
    public class TabTabItemViewBase : SeViewBase
    {
        /// <summary>
        /// A cell that has been maximized to Tab level
        /// </summary>
        private Border _maximizedCellBorder;

        /// <summary>
        /// The parent of the maximized cell
        /// </summary>
        private Border _originalParent;

        /// <summary>
        /// Serializes show/hide so a maximize and a restore never interleave their reparenting
        /// steps.
        /// </summary>
        private readonly object _showHideMaximizedCellLock = new object();

        public TabTabItemViewBase()
        {
        }

        /// <summary>
        /// Returns the cell view under the mouse pointer inside the "TabCells" items control, or
        /// null when nothing is hit or the hit is not inside a CellViewBase.
        /// </summary>
        private CellViewBase GetCurrentActiveCell()
        {
            var tabCells = DependencyObjectExtensions.FindChild<ItemsControl>(this, "TabCells");
            var hit = VisualTreeHelper.HitTest(tabCells, Mouse.GetPosition(tabCells));

            if (hit == null)
            {
                return null;
            }

            // Walks up from the hit visual, stopping at tabCells, so a cell outside this tab's
            // grid is never returned.
            var cell = hit.VisualHit.FindAncestor(
                    parent => Equals(parent, tabCells),
                    child => child is CellViewBase) as CellViewBase;

            if (cell == null)
            {
                return null;
            }

            return cell;
        }

        /// <summary>
        /// Shows/hides the maximized cell (if any) at the tab level.
        /// </summary>
        protected void ShowHideMaximizedCell(ItemsControl tabCells, Border maximizedCellBorder)
        {
            // Marshals to the UI thread first because reparenting visuals is only allowed on the
            // dispatcher thread; the lock is then taken on that thread.
            this.DispatchIfNeeded(() =>
            {
                lock (_showHideMaximizedCellLock)
                {
                    ShowHideMaximizedCellInternal(tabCells, maximizedCellBorder);
                }
            });
        }

        /// <summary>
        /// Shows/hides the maximized cell (if any) at the tab level.
        /// </summary>
        private void ShowHideMaximizedCellInternal(ItemsControl tabCells, Border maximizedCellBorder)
        {
            // Stored even when the data context is not a TabViewModel, so the changed-event
            // handler can reach the border later.
            _maximizedCellBorder = maximizedCellBorder;
            TabViewModel viewModel = this.DataContext as TabViewModel;

            if (viewModel == null)
            {
                return;
            }

            // A non-null CellMaximizedInfo means maximize; otherwise the cell is restored only if
            // a slot was saved by an earlier maximize.
            if (viewModel.CellMaximizedInfo != null)
            {
                // Removing before adding keeps exactly one subscription when maximize runs more
                // than once.
                viewModel.MaximizedCellChanged -= ViewModel_MaximizedCellChanged;
                viewModel.MaximizedCellChanged += ViewModel_MaximizedCellChanged;

                ContentPresenter contentPresenter =
                        tabCells.ItemContainerGenerator.ContainerFromItem(viewModel.CellMaximizedInfo.MaximizedCellViewModel) as ContentPresenter;

                try
                {
                    // A null container from the generator throws here and is logged by the catch
                    // rather than stopping the view.
                    CellContainerView cellContainerView = contentPresenter.FindVisualChildren<CellContainerView>().FirstOrDefault();

                    if (cellContainerView == null)
                    {
                        return;
                    }

                    // Pins the data context explicitly because the container loses the inherited
                    // one once it leaves the grid.
                    cellContainerView.DataContext = contentPresenter.Content;

                    _originalParent = cellContainerView.Parent as Border; // Save the original parent, so that we can put it back where it was.
                    // A visual can have only one parent, so it must be detached before it can
                    // become the border's child.
                    cellContainerView.Parent.RemoveChild(cellContainerView); // Remove the child. Parent of content cell{CellContainerView} is border so use RemoveChild extension

                    // Hides the grid and its video sources so the remaining cells stop showing
                    // live video behind the maximized cell.
                    ChangeTabCellsVisibility(false, tabCells);

                    // Lets pending background-priority work run before the cell is attached to its
                    // new parent.
                    InsertBreathingRoomForUI();
                    maximizedCellBorder.Child = cellContainerView;
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
            else if (_originalParent != null)
            {
                try
                {
                    // Taken before removal because the border's Child is null after RemoveChild.
                    CellContainerView cellContainerView = maximizedCellBorder.Child as CellContainerView;
                    maximizedCellBorder.RemoveChild(maximizedCellBorder.Child);
                    _originalParent.Child = cellContainerView;

                    InsertBreathingRoomForUI();

                    // Clears the pinned data context so the container inherits it again from its
                    // original slot.
                    cellContainerView.SetValue(FrameworkElement.DataContextProperty, DependencyProperty.UnsetValue);

                    // Cleared before the grid is shown again, so a second restore without a new
                    // maximize does nothing.
                    _originalParent = null;
                    ChangeTabCellsVisibility(true, tabCells);
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// Synchronously pumps the dispatcher at Background priority, letting queued layout and
        /// render work finish before continuing.
        /// </summary>
        private void InsertBreathingRoomForUI()
        {
            DispatcherWrapper.Invoke(() => { }, Dispatcher, DispatcherPriority.Background, true);
        }

        /// <summary>
        /// Swaps which cell view model the maximized container shows, without moving any visuals.
        /// </summary>
        private void ViewModel_MaximizedCellChanged(object sender, FullScreen.MaximizedCellChangedEventArgs e)
        {
            var selectedViewModel = e.MaximizedCellViewModel;
            // Only acts once a maximize has supplied a border; before that the event is ignored.
            if (_maximizedCellBorder != null)
            {
                selectedViewModel.IsMaximizedCellActivated = true;
                TabViewModel parentViewModel = this.DataContext as TabViewModel;
                if (parentViewModel != null)
                {
                    // Kept in step so a later restore looks up the container for the cell now
                    // shown.
                    parentViewModel.CellMaximizedInfo.MaximizedCellViewModel = selectedViewModel;
                }

                try
                {
                    // Bind this to the child, so that when a cell gets unmaximized it goes back to normal
                    (_maximizedCellBorder.Child as CellContainerView).DataContext = selectedViewModel;
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// Changes visibility of active cells based on flag
        /// We need to do this because when a new tab is inserted into the UI all the cells are active
        /// so live video will be playing in the tab even if it is supposed to be in the background.
        /// </summary>
        /// <param name="isVisible"></param>
        /// <param name="tabCells"></param>
        private void ChangeTabCellsVisibility(bool isVisible, ItemsControl tabCells)
        {
            // Both lists are taken before any change so the visibility toggle applies to every
            // cell found in the grid.
            var videoCells = tabCells.FindVisualChildren<VideoCellViewBase>().ToList();
            var pluginCells = tabCells.FindVisualChildren<PluginCellView>().ToList();

            foreach (VideoCellViewBase videoCell in videoCells)
            {
                videoCell.ChangeVideoSourceVisibility(isVisible);
            }

            foreach (PluginCellView pluginCell in pluginCells)
            {
                pluginCell.ChangeSourceVisibility(isVisible);
            }

            // Collapsed rather than hidden, so the grid also takes no layout space while a cell is
            // maximized.
            tabCells.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
