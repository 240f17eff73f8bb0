/*
 * Code-behind for a side panel with a cameras list. It gives the list's context menu the view's
 * name scope and scrolls the list to the last streamed data source when its watched binding
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Interaction logic for SequenceSidePanelView.xaml
    /// </summary>
    public partial class SequenceSidePanelView : UserControl, IBindingWatcherCallback
    {
        public SequenceSidePanelView()
        {
            InitializeComponent();

            // A context menu is outside the view's visual tree, so sharing the name scope lets
            // names inside it resolve against this view.
            NameScope.SetNameScope(camerasListControl.ContextMenu, NameScope.GetNameScope(this));
        }
        
        public void BindingToWatchChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the last-streamed watcher scrolls the list; other watchers are ignored.
            if (sender == lastDataSourceStreamedWatcherBehavior)
            {
                camerasListControl.ScrollIntoView(e.NewValue);
            }
        }      
    }
}
