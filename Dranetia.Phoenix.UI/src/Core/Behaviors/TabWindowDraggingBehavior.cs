/*
 * Lets a tab window be dragged onto another tab window to merge its tabs. While a drag is in
 * progress, a periodic job on Scheduler asks GlobalWindowManager for the most overlapped window
 * and marks that window's tab container as the drop target. It also clears the mark on the
 * previous container. When the drag ends, the job is disposed and any mark is cleared. If the
 * window under the drag still has a TabWindowViewModel, every tab of the dragged window is dropped
 * into its container. TargetTabContainerViewModel is the state shared between the periodic job and
 * the drop step.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Core.Behaviors
{
    public class TabWindowDraggingBehavior : Behavior<TabWindow>
    {

        /// <summary>
        /// Must be set before a drag starts; both the periodic job and the drop step call it
        /// without a null check.
        /// </summary>
        public static readonly DependencyProperty GlobalWindowManagerProperty =
            DependencyProperty.Register( "GlobalWindowManager", typeof ( IGlobalWindowManager ),
                typeof ( TabWindowDraggingBehavior ) );

        public IGlobalWindowManager GlobalWindowManager
        {
            get { return (IGlobalWindowManager)GetValue( GlobalWindowManagerProperty ); }
            set { SetValue( GlobalWindowManagerProperty, value ); }
        }

        /// <summary>
        /// Drives the 200 ms feedback timer; it must be set before dragging begins.
        /// </summary>
        public static readonly DependencyProperty SchedulerProperty =
            DependencyProperty.Register( "Scheduler", typeof ( IScheduler ), typeof ( TabWindowDraggingBehavior ) );

        public IScheduler Scheduler
        {
            get { return (IScheduler)GetValue( SchedulerProperty ); }
            set { SetValue( SchedulerProperty, value ); }
        }

        public static readonly DependencyProperty ActiveWindowProperty =
            DependencyProperty.Register( "ActiveWindow", typeof ( Window ), typeof ( TabWindowDraggingBehavior ) );

        public Window ActiveWindow
        {
            get { return (Window)GetValue( ActiveWindowProperty ); }
            set { SetValue( ActiveWindowProperty, value ); }
        }

        public static readonly DependencyProperty ScreenDisplayModeProperty =
            DependencyProperty.Register( "ScreenDisplayMode", typeof ( object ), typeof ( TabWindowDraggingBehavior ) );

        public object ScreenDisplayMode
        {
            get { return GetValue( ScreenDisplayModeProperty ); }
            set { SetValue( ScreenDisplayModeProperty, value ); }
        }

        public static readonly DependencyProperty TargetDisplayModeProperty =
            DependencyProperty.Register( "TargetDisplayMode", typeof ( object ), typeof ( TabWindowDraggingBehavior ) );

        public object TargetDisplayMode
        {
            get { return GetValue( TargetDisplayModeProperty ); }
            set { SetValue( TargetDisplayModeProperty, value ); }
        }

        private TabWindow DraggingWindow => AssociatedObject;
        
        /// <summary>
        /// Starts as Disposable.Empty so it can be disposed before any schedule exists without a
        /// null check.
        /// </summary>
        private IDisposable _onDragScheduledAction = Disposable.Empty;

        /// <summary>
        /// The container this behavior has currently flagged with IsDropTarget; it is null when
        /// nothing is flagged.
        /// </summary>
        private TabContainerViewModelBase TargetTabContainerViewModel { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            DraggingWindow.IsDraggingChanged += DraggingWindow_IsDraggingChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            DraggingWindow.IsDraggingChanged -= DraggingWindow_IsDraggingChanged;
        }

        /// <summary>
        /// The same event reports both starts and ends of a drag, so the branch depends on the
        /// window's current IsDragging value.
        /// </summary>
        private void DraggingWindow_IsDraggingChanged(object sender, IsDraggingChangedEventArgs e)
        {
            if (DraggingWindow.IsDragging)
                OnDraggingStarted();
            else
                OnDraggingStopped();
        }

        private void OnDraggingStarted()
        {
            ScheduleDragFeedback();
        }

        /// <summary>
        /// Returns a completed Task when there is nothing to drop: no view model on the dragged
        /// window, no overlapped window, or no view model on that window.
        /// </summary>
        private Task OnDraggingStopped()
        {
            // Stops the timer first so a pending tick can't re-flag a container after it is
            // cleared below.
            _onDragScheduledAction.Dispose();
            if (TargetTabContainerViewModel != null)
            {
                TargetTabContainerViewModel.IsDropTarget = false;
                TargetTabContainerViewModel.DropIndex = -1;
                TargetTabContainerViewModel = null;
            }

            var draggingWindowViewModel = DraggingWindow.DataContext as TabWindowViewModel;
            if (draggingWindowViewModel == null)
                return Task.FromResult( Unit.Default );

            // The target is looked up again here instead of reusing TargetTabContainerViewModel,
            // which was just reset to null.
            var targetWindow = GlobalWindowManager.GetMostOverlappedWindow( DraggingWindow, 50 );
            if (targetWindow == null)
                return Task.FromResult(Unit.Default);

            var targetWindowViewModel = targetWindow.DataContext as TabWindowViewModel;
            if (targetWindowViewModel == null)
                return Task.FromResult( Unit.Default );

            // Passes the whole TabViewModels collection, so all tabs of the dragged window move,
            // not just the selected one.
            var tabManager = new MultipleTabDragDropManager(draggingWindowViewModel.TabCVM,
                draggingWindowViewModel.TabCVM.TabViewModels);
            return tabManager.DropTabs(targetWindowViewModel.TabCVM);
        }

        private void ScheduleDragFeedback()
        {
            _onDragScheduledAction.Dispose();
            // Each tick either clears the flag when no window overlaps, or hands the found window
            // to SetWindowAsDropTarget. Disposing the previous handle first keeps only one
            // periodic job alive.
            _onDragScheduledAction = Scheduler.SchedulePeriodic(TimeSpan.FromMilliseconds(200), () =>
            {
                var targetWindow = GlobalWindowManager.GetMostOverlappedWindow( DraggingWindow, 50 );
                if ( targetWindow == null )
                {
                    UnsetTargetTabContainerViewModel( TargetTabContainerViewModel );
                    TargetTabContainerViewModel = null;
                    return;
                }

                SetWindowAsDropTarget( targetWindow );
            } );
        }

        private void SetWindowAsDropTarget( Window targetWindow )
        {
            var targetTabContainerViewModel = (targetWindow.DataContext as TabWindowViewModel)?.TabCVM;
            var currentTabContainerViewModel = TargetTabContainerViewModel;

            // Returning early when the container is unchanged stops each tick from resetting
            // DropIndex. Two nulls also match, which covers a window without a TabWindowViewModel.
            if (targetTabContainerViewModel == currentTabContainerViewModel)
                return;

            UnsetTargetTabContainerViewModel(currentTabContainerViewModel);

            if (targetTabContainerViewModel != null)
            {
                targetTabContainerViewModel.IsDropTarget = true;
                // The index is reset to -1 on both the new and the old container, so no particular
                // insert position is shown when a container becomes a target.
                targetTabContainerViewModel.DropIndex = -1;
            }
            TargetTabContainerViewModel = targetTabContainerViewModel;
        }

        private void UnsetTargetTabContainerViewModel(TabContainerViewModelBase targetTabContainer)
        {
            if (targetTabContainer != null)
            {
                targetTabContainer.IsDropTarget = false;
                targetTabContainer.DropIndex = -1;
            }
        }

    }
}
