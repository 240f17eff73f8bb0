/*
 * Code-behind for the retrim tab view. Each DataContext swap unhooks and unloads the old
 * RetrimTabViewModel, then hooks and loads the new one. On Loaded, it points the playback bar's
 * shared view model at the current tab. Cell collection changes, context swaps and cell clicks all
 * return keyboard focus to TabCells. A click is hit-tested to find the cell under it, and the
 * navigation manager selects that cell's index.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Core.Components;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Exports
{
    public partial class RetrimTabView
    {
        /// <summary>
        /// Resolved from CommonViewModelLocator during field initialization, before the constructor
        /// body runs.
        /// </summary>
        private readonly INavigationManager _navigationManager = CommonViewModelLocator.Resolve<INavigationManager>();
        public RetrimTabView()
        {
            InitializeComponent();

            DataContextChanged += RetrimTabView_DataContextChanged;

            Loaded += RetrimTabView_Loaded;
        }

        private void RetrimTabView_Loaded(object sender, RoutedEventArgs e)
        {
            // May be null if the DataContext is not a TabViewModel; it is passed to the playback
            // bar as is.
            var tabViewModel = DataContext as TabViewModel;

            // A hard cast, so a playback bar DataContext of another type throws
            // InvalidCastException.
            var sharedViewModel = (SyncPlaybackBarViewModelBase)InvestigationPlaybackBar.DataContext;
            sharedViewModel.CurrentTabViewModel = tabViewModel;
            // Passes this view's GetHashCode() value and true to the shared playback bar view
            // model.
            sharedViewModel.Initialize(GetHashCode(), true);
        }

        private void RetrimTabView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is RetrimTabViewModel retrimViewModel)
            {
                // Detaching the old handler keeps a discarded view model from driving focus in
                // this view.
                retrimViewModel.ObservableCellViewModels.CollectionChanged -= CellViewModelsChanged;

                // The event handler is synchronous, so unloading and loading are started through
                // RunAsync rather than awaited.
                retrimViewModel.UnloadTabAsync().RunAsync();
            }

            if (e.NewValue is RetrimTabViewModel retrimViewModel2)
            {
                retrimViewModel2.ObservableCellViewModels.CollectionChanged += CellViewModelsChanged;

                retrimViewModel2.LoadTabAsync().RunAsync();
            }

            // Focus moves to the cells on every context change, whatever the old or new types are.
            Keyboard.Focus(TabCells);
        }

        public void CellViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Focus is queued through DispatcherWrapper on this view's Dispatcher, not set inside
            // the collection-change notification.
            DispatcherWrapper.InvokeAsync(() => Keyboard.Focus(TabCells), Dispatcher);
        }

        private void TabCells_MouseClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var clickPoint = mouseButtonEventArgs.GetPosition(TabCells);
            // Nothing hit at the click point ends handling.
            var hitTestResult = VisualTreeHelper.HitTest(TabCells, clickPoint);
            if (hitTestResult == null)
            {
                return;
            }

            // Detect cell click
            var cellView = hitTestResult.VisualHit.FindAncestor(parent => Equals(parent, TabCells), child => child is CellViewBase) as CellViewBase;
            // Clicks that do not land inside a cell with a CellViewModelBase context are ignored.
            var cellViewModel = cellView?.DataContext as CellViewModelBase;
            if (cellViewModel == null)
            {
                return;
            }

            var index = cellViewModel.CellDefinition.Index;
            // A hard cast; it assumes the view's DataContext is a TabViewModel.
            var tabViewModel = (TabViewModel)DataContext;

            _navigationManager.SelectCell(index, tabViewModel);

            Keyboard.Focus(TabCells);
        }

        /// <summary>
        /// Null when the playback bar's DataContext is not a SyncPlaybackBarViewModelBase.
        /// </summary>
        public SyncPlaybackBarViewModelBase SyncPlaybackBarViewModel => InvestigationPlaybackBar.DataContext as SyncPlaybackBarViewModelBase;
    }
}
