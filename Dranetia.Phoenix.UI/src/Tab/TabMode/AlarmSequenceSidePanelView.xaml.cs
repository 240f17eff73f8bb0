/*
 * Code-behind for a side panel control holding camerasListControl. As an IBindingWatcherCallback,
 * it scrolls that list to the new value reported by one watcher.
 */
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.UI.Prime.SourceList;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Interaction logic for AlarmSequenceSidePanelView.xaml
    /// </summary>
    public partial class AlarmSequenceSidePanelView : UserControl, IBindingWatcherCallback
    {
        public AlarmSequenceSidePanelView() : base()
        {
            // The named elements exist only after InitializeComponent. The menu then gets this
            // control's name scope, since a WPF ContextMenu sits outside the visual tree and would
            // not otherwise resolve names.
            InitializeComponent();

            //Hack - need .NET 4.0 for propper cloning of ContextMenu.
            NameScope.SetNameScope(camerasListControl.ContextMenu, NameScope.GetNameScope(this));
        }

        /// <summary>
        /// Only changes from lastDataSourceStreamedWatcherBehavior, matched by reference, move the
        /// list.
        /// </summary>
        public void BindingToWatchChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ReferenceEquals(sender, lastDataSourceStreamedWatcherBehavior))
            {
                camerasListControl.ScrollIntoView(e.NewValue);
            }
        }
    }
}
