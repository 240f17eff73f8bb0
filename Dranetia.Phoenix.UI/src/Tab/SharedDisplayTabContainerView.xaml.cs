/*
 * Ties the shared display tab container to the TabWindow that hosts it. On load it finds that
 * window, pushes its Top and Left into the view model, may bind a maximized margin, and hooks the
 * view model's closing handler so closing can be cancelled. Unload removes that handler and the
 * messenger registration. Selected-tab messages update the window through the view's dispatcher.
 */
using System.Windows;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using System.Windows.Data;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.UI.Tab.Messages;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    ///     Interaction logic for SharedDisplayTabContainerView.xaml
    /// </summary>
    public partial class SharedDisplayTabContainerView : TabContainerViewBase
    {
        public SharedDisplayTabContainerView()
        {
            InitializeComponent();
            Loaded += SharedDisplayTabContainerView_Loaded;
            Unloaded += SharedDisplayTabContainerView_Unloaded;

            // Registered before Loaded, so messages that arrive while _tabWindow is still null are
            // ignored.
            Messenger.Default.Register<SelectedTabChangedMessage>(this, SelectedTabChangedMessageReceived);
        }

        private void SharedDisplayTabContainerView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is SharedDisplayTabContainerViewModel viewModel && _tabWindow != null)
            {
                _tabWindow.Closing -= viewModel.ExecuteWindowClosingCommand;
                _tabWindow = null;
            }

            Messenger.Default.Unregister(this);
        }

        private void SharedDisplayTabContainerView_Loaded(object sender, RoutedEventArgs e)
        {
            // The root visual must be a TabWindow; any other host, or a view not yet attached to a
            // presentation source, throws below.
            _tabWindow = PresentationSource.FromDependencyObject(this)?.RootVisual as TabWindow;

            if (_tabWindow == null)
            {
                throw new System.NullReferenceException("Tab window for shared display tab container is null.");
            }

            // OneWayToSource copies the window's position into the view model's Top and Left; the
            // view model never moves the window.
            _tabWindow.SetBinding(Window.TopProperty, new Binding(nameof(SharedDisplayTabContainerViewModel.Top))
            {
                Source = DataContext,
                Mode = BindingMode.OneWayToSource
            });
            _tabWindow.SetBinding(Window.LeftProperty,
                                  new Binding(nameof(SharedDisplayTabContainerViewModel.Left))
                                  {
                                      Source = DataContext,
                                      Mode = BindingMode.OneWayToSource
                                  });
            SetMaximizedMarginIfNecessary(_tabWindow);

            if (DataContext is SharedDisplayTabContainerViewModel viewModel)
            {
                // Lets the view model cancel closing while ShouldSharedDisplayTabClose is false.
                _tabWindow.Closing += viewModel.ExecuteWindowClosingCommand;
            }
        }

        private void SetMaximizedMarginIfNecessary(TabWindow tabWindow)
        {
            if (DataContext is SharedDisplayTabContainerViewModel collapsingViewModel
                && collapsingViewModel.CollapseSpaceBetweenCells)
            {
                var binding = new Binding
                {
                    Source = collapsingViewModel,
                    Path = new PropertyPath(nameof(SharedDisplayTabContainerViewModel.MaximizedAndCollapsedWindowMargin)),
                    Mode = BindingMode.OneTime
                };
                // OneTime reads the margin (top 4) once, and only when CollapseSpaceBetweenCells
                // is true at load.
                tabWindow.SetBinding(ThemedWindow.MaximizedWindowMarginProperty, binding);
            }
        }

        private void SelectedTabChangedMessageReceived(SelectedTabChangedMessage msg)
        {
            var viewModel = msg.TabViewModel;
            if (viewModel == null)
            {
                return;
            }

            DispatcherWrapper.Invoke(() =>
            {
                if (_tabWindow == null)
                {
                    return;
                }

                // Skips the update when the playback bar already shows this tab.
                if (_tabWindow.SyncPlaybackBarViewModel?.CurrentTabViewModel != msg.TabViewModel)
                {
                    _tabWindow.UpdateWhenSelectedTabChanges(viewModel);
                }
            }, Dispatcher);
        }

        private TabWindow _tabWindow;
    }
}
