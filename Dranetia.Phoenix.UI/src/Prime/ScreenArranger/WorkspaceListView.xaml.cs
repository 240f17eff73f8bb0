/*
 * Code-behind for a saved-workspace list that scrolls an item into view on request. While loaded,
 * it listens for ScrollIntoViewMessage under its DataContext token, and it unregisters on unload.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Shared.Messages;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// Interaction logic for WorkspaceListView.xaml
    /// </summary>
    public partial class WorkspaceListView : UserControl
    {
        public WorkspaceListView()
        {
            InitializeComponent();
            Loaded += WorkspaceListView_Loaded;
            Unloaded += WorkspaceListView_Unloaded;
        }

        private void WorkspaceListView_Loaded(object sender, RoutedEventArgs e)
        {
            // The token is the DataContext at load time, so only messages sent for this view's
            // model arrive.
            Messenger.Default.Register<ScrollIntoViewMessage>(this, DataContext, ScrollIntoViewMessageReceived);
        }

        private void WorkspaceListView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister(this);
        }

        private void ScrollIntoViewMessageReceived(ScrollIntoViewMessage msg)
        {
            // Runs the scroll on the UI thread at Input priority.
            Dispatcher.Invoke(() =>
            {
                savedWorkspacesListBox.ScrollIntoView(msg.Item);
            }, System.Windows.Threading.DispatcherPriority.Input);
        }
    }
}
