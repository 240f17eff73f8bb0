/*
 * Code-behind for the monitor wall tab that links the view to its MonitorWallTabViewModel and
 * filters drag and drop. Whenever the DataContext changes, it unhooks the previous view model and
 * hands the new one the call-up dialog and designer control. Preview drag handlers accept drops on
 * empty space and decide which drops over a MonitorViewer may keep travelling through the visual
 * tree.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    public partial class MonitorWallTabView : UserControl
    {
        private MonitorWallTabViewModel _activeModel;

        public MonitorWallTabView()
        {
            // Subscribed before InitializeComponent so a DataContext set while the XAML loads is
            // still caught.
            DataContextChanged += OnDataContextChanged;
            InitializeComponent();
            AllowDrop = true;
        }

        protected virtual void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The previous view model drops its navigator, so it no longer drives this view's
            // designer after the switch.
            if (_activeModel != null)
            {
                _activeModel.MonitorWallNavigator = null;
                _activeModel = null;
            }
            _activeModel = DataContext as MonitorWallTabViewModel;
            if (_activeModel != null)
            {
                _activeModel.CallUpDialog = CallUpDialog;
                _activeModel.MonitorWallNavigator = MonitorWallDesigner;
            }
        }

        protected override void OnPreviewDragEnter(DragEventArgs e)
        {
            base.OnPreviewDragEnter(e);
            var monitor = (e.OriginalSource as FrameworkElement).FindVisualParent<MonitorViewer>();
            // Over empty wall space: a tab definition shows a Move cursor, anything else shows
            // Copy. Over a monitor nothing is set here, leaving the choice to the monitor.
            if (monitor == null)
            {
                if (e.Data.GetDataPresent(typeof(TabDefinitionModel)))
                {
                    e.Effects = DragDropEffects.Move;
                    e.Handled = true;
                    return;
                }

                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }            
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            base.OnPreviewDrop(e);
            var monitor = (e.OriginalSource as FrameworkElement).FindVisualParent<MonitorViewer>();
            // Off a monitor, tab definitions stay unhandled so they can continue to a handler
            // higher up, while any other drop ends here.
            if (monitor == null)
            {
                if (e.Data.GetDataPresent(typeof(TabDefinitionModel)))
                {
                    return;
                }
                e.Handled = true;
                return;
            }
          
            // Over a monitor, a tab definition stops here unless it is predefined. Data that is
            // not a tab definition is left unhandled.
            if (e.Data.GetDataPresent(typeof(TabDefinitionModel)))
            {
                var data = e.Data.GetData(typeof(TabDefinitionModel)) as TabDefinitionModel;
                if (data is PredefinedTabDefinitionModel)
                {
                    // Allow the monitor to handle the drop for Predefined MonitorWallTabs
                    // and let it propagate up the visual tree
                    return;
                }
                e.Handled = true;
            }

        }
    }
}
