/*
 * Creates tab windows, tracks which ones are open and handles their lifecycle events. NewTabWindow
 * marks the workspace dirty and gets a window from ConstructTabWindow, which hooks every handler,
 * records the window, starts z-index monitoring and registers it with the orchestrator. It then
 * fills the window with the view located for the view model type, positions it, optionally shows
 * it, and links the tab container view model. On Closing, a close may be vetoed, prime may be
 * undocked, a cell may be reselected elsewhere, and the tab is cleaned up. On Closed, every
 * handler is unhooked and the window is dropped from the registered set.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    public class TabWindowComponent : ITabWindowComponent
    {
        private readonly IViewManager _viewManager;
        private readonly IShutdownManager _shutdownManager;
        private readonly Dranetia.Phoenix.UI.Tucson.Core.IOrchestrator _orchestrator;
        private readonly WindowManagerStateInfo _stateInfo;
        private readonly IWindowZIndexComponent _windowZIndexComponent;
        private readonly IWindowEventsComponent _windowEventsComponent;
        private readonly IWindowComponent _windowComponent;
        private readonly IApplicationLifecycle _appLifecycleComponent;
        private readonly Lazy<IPrimeDockManager> _primeDockManager;
        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Holds each window from construction until its Closed event; GetRegisteredWindowsCount
        /// reports its size.
        /// </summary>
        private readonly HashSet<TabWindow> _registeredWindows = new HashSet<TabWindow>();

        public TabWindowComponent(IViewManager viewManager,
            IShutdownManager shutdownManager,
            Dranetia.Phoenix.UI.Tucson.Core.IOrchestrator orchestrator,
            WindowManagerStateInfo stateInfo,
            IWindowZIndexComponent windowZIndexComponent,
            IWindowEventsComponent windowEventsComponent,
            IWindowComponent windowComponent,
            IApplicationLifecycle appLifecycleComponent,
            Lazy<IPrimeDockManager> primeDockManager,
            INavigationManager navigationManager,
            IMessenger messenger)
        {
            _viewManager = viewManager;
            _shutdownManager = shutdownManager;
            _orchestrator = orchestrator;
            _stateInfo = stateInfo;
            _windowZIndexComponent = windowZIndexComponent;
            _windowEventsComponent = windowEventsComponent;
            _windowComponent = windowComponent;
            _appLifecycleComponent = appLifecycleComponent;
            _primeDockManager = primeDockManager;
            _navigationManager = navigationManager;
            _messenger = messenger;
        }

        public TabWindow NewTabWindow<TViewModel>(WindowContext windowContext, bool show) where TViewModel : SeViewModelBase
        {
            // The workspace is marked dirty before the window exists, so even a window that is
            // never shown still counts as a layout change.
            _messenger.Send(new ActiveWorkspaceIsDirtyMessage());
            var window = ConstructTabWindow();
            window.Left = windowContext.Left;
            window.Top = windowContext.Top;
            // The located view goes through object to ContentControl as a runtime cast, so a view
            // of any other type throws InvalidCastException.
            window.DockableWindowContent.Content = (ContentControl)(object)_viewManager.Locate<TViewModel>(windowContext.ViewModelContext);

            // position before showing the window for best results positioning on multiple monitors
            _windowComponent.MoveAndResizeWindow(window, windowContext, true);

            if (show)
            {
                window.Show();
                // WindowState is set only after Show, and it is cast from the context's stored
                // value.
                window.WindowState = (WindowState)windowContext.WindowState;
            }

            // The link is made only when the view is a TabContainerViewBase; Closing and the cell
            // reselection both read TabCVM and do nothing when it is null.
            if (window.DataContext is TabWindowViewModel tabWindowVM)
            {
                var tab = window.DockableWindowContent.Content as TabContainerViewBase;
                if (tab != null)
                {
                    tabWindowVM.TabCVM = tab.DataContext as TabContainerViewModelBase;
                }
            }

            return window;
        }

        private TabWindow ConstructTabWindow()
        {
            var window = new TabWindow();
            window.Owner = Application.Current.MainWindow;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            window.Closing += TabWindow_Closing;
            window.LocationChanged += TabWindow_LocationChanged;
            window.SizeChanged += TabWindow_SizeChanged;
            window.StateChanged += TabWindow_StateChanged;
            window.Activated += TabWindow_Activated;
            window.Closed += TabWindow_Closed;
            window.Loaded += TabWindow_Loaded;

            // ShowActivated makes the window take activation whenever it is shown.
            _registeredWindows.Add(window);
            window.ShowActivated = true;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            _orchestrator.Register(window);

            return window;
        }

        private void TabWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each loaded tab window asks for the monitor layout to be recomputed.
            _messenger.Send(new UpdateMonitorsLayoutMessage() { });
        }

        private void TabWindow_Activated(object sender, EventArgs e)
        {
            _windowComponent.ActivateTopMostWindows();
        }

        /// <summary>
        /// Removes every handler that ConstructTabWindow attached, including itself, and drops the
        /// window from the registered set.
        /// </summary>
        private void TabWindow_Closed(object sender, EventArgs e)
        {
            var window = (sender as TabWindow);
            if (window == null)
            {
                return;
            }

            try
            {
                window.Closed -= _windowEventsComponent.ChildWindow_Closed;
                window.Closing -= TabWindow_Closing;
                window.LocationChanged -= TabWindow_LocationChanged;
                window.SizeChanged -= TabWindow_SizeChanged;
                window.StateChanged -= TabWindow_StateChanged;
                window.Activated -= TabWindow_Activated;
                window.Closed -= TabWindow_Closed;
                window.Loaded -= TabWindow_Loaded;
                _registeredWindows.Remove(window);

                // A close whose reason is OTHER skips the monitor layout update.
                if (window.CloseReason != TabWindowCloseReason.OTHER)
                {
                    _messenger.Send(new UpdateMonitorsLayoutMessage() { });
                }
            }
            finally
            {
                if (window != null)
                {
                    // CloseReason is reset to OTHER in finally, so a later close of the same
                    // window starts from the default reason even if unhooking threw.
                    window.CloseReason = TabWindowCloseReason.OTHER;
                }
            }
        }

        private void TabWindow_StateChanged(object sender, EventArgs e)
        {
            _windowComponent.ActivateTopMostWindows();
            _messenger.Send(new ActiveWorkspaceIsDirtyMessage());
        }

        private void TabWindow_LocationChanged(object sender, EventArgs e)
        {
            // Not Dragging
            TabWindow tw = (TabWindow)sender;
            // Moves made while the window is dragged do not mark the workspace dirty; only the
            // other location changes do.
            if (tw != null && !tw.IsDragging)
            {
                _messenger.Send(new ActiveWorkspaceIsDirtyMessage());
            }
        }

        private void TabWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _messenger.Send(new ActiveWorkspaceIsDirtyMessage());
        }

        private void TabWindow_Closing(object sender, CancelEventArgs e)
        {
            _messenger.Send(new ActiveWorkspaceIsDirtyMessage());
            var tabWindow = sender as TabWindow;
            TabWindowViewModel windowVM = tabWindow.ViewModel;

            if (windowVM != null)
            {
                // If user initiated the close, ask if they are ready to exit
                if ((tabWindow.CloseReason == TabWindowCloseReason.WINDOW_CLOSE_BUTTON) && windowVM.IsPrimeDockedHere && !_stateInfo.UserLoginLogoutOperation)
                {
                    e.Cancel = true;
                    tabWindow.Dispatcher.InvokeAsync(() =>
                    {
                        _appLifecycleComponent.PromptToExitApplication(tabWindow);
                    });
                    return;
                }
                // A shared-display tab refuses to close while ShouldSharedDisplayTabClose is
                // false.
                if (windowVM.IsSharedDisplayMode &&
                    windowVM.TabCVM is SharedDisplayTabContainerViewModel sharedDisplayTabContainer &&
                    sharedDisplayTabContainer.ShouldSharedDisplayTabClose == false)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Undock Prime if docked
            if (!_stateInfo.UserLoginLogoutOperation && 
                !_stateInfo.AppExiting &&
                sender is ICanDockPrime primeSender &&
                _primeDockManager.Value.IsPrimeHere(primeSender))
            {
                _primeDockManager.Value.UndockPrimeToStandaloneWindow();
            }

            // This runs before the plugin check, so a cell is reselected even when the close is
            // then cancelled for a plugin.
            SelectNewCellWhenCurrentSelectedCellsTabIsClosed(tabWindow);

            // When the selected tab has a plugin, this close is cancelled and the request goes to
            // the shutdown manager with the window view model.
            if ((windowVM?.TabCVM?.SelectedTabViewModel as TabViewModel)?.HasPlugin == true)
            {
                e.Cancel = true;
                _shutdownManager.RequestClose(windowVM);
                return;
            }

            // The active tab is told that its window closed, the visual children are cleaned up,
            // and then the view model is cleaned up unless IsCleanedUp shows this was already
            // done.
            var tabVM = GetTabWindowActiveTabViewModel(tabWindow);
            tabVM?.TabWindowClosed();

            (sender as Visual).CleanupChildren();
            if (tabVM != null && !tabVM.IsCleanedUp)
            {
                tabVM.Cleanup();
            }
        }

        /// <summary>
        /// Follows DockableWindowContent to the tab container view, then its DataContext to the
        /// selected tab; null is returned at any break in the chain.
        /// </summary>
        private TabViewModelBase GetTabWindowActiveTabViewModel(TabWindow tabWindow)
        {
            if (tabWindow == null)
            {
                return null;
            }

            TabViewModelBase tabVM = null;

            if (tabWindow.DockableWindowContent is ContentControl content && content.Content is TabContainerViewBase tvb)
            {
                if (tvb.DataContext is TabContainerViewModelBase tabCVM)
                {
                    tabVM = tabCVM.SelectedTabViewModel;
                }
            }

            return tabVM;
        }

        /// <summary>
        /// Select new cell in another window if our currently selected tab is being closed.
        /// They may be too many places to close a tab, thus the choice to handle the case here.
        /// If we do this somewhere else (like in TabContainerViewModelBase:CloseTab()), then
        /// don't forget to also handle when a tab is closed while this window is minimized.
        /// </summary>
        /// <param name="wsWindow"></param>
        private void SelectNewCellWhenCurrentSelectedCellsTabIsClosed(TabWindow wsWindow)
        {
            // Only the first tab with a selected cell is handled, because the outer break ends the
            // loop after it. The first other tab window, in the order GetSortedWindows returns,
            // gets its selected tab's cell selected; if there is no such window, nothing is
            // selected.
            TabWindowViewModel windowVM = wsWindow.ViewModel;

            if (windowVM == null || windowVM.TabCVM == null)
            {
                return;
            }

            foreach (var tab in windowVM.TabCVM.TabViewModels)
            {
                // is tab closed or about to close?
                if (!tab.HasSelectedCell)
                {
                    continue;
                }

                // get another window
                foreach (Window window in _windowComponent.GetSortedWindows().ToList()) // using ToList to avoid collection changed
                {
                    var tabWindow = window as TabWindow;
                    if (tabWindow?.ViewModel?.TabCVM != null && window != wsWindow)
                    {
                        var tabContainerVM = tabWindow.ViewModel.TabCVM;
                        _navigationManager.SelectCell(0, tabContainerVM.SelectedTabViewModel, false);
                        break;
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Counts the windows built by ConstructTabWindow whose Closed handler has not yet run.
        /// </summary>
        public int GetRegisteredWindowsCount()
        {
            return _registeredWindows.Count;
        }
    }
}
