using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Components.Panels;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using GongSolutions.Wpf.DragDrop;

namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// One monitor of a monitor wall view: its cells on the monitor's layout grid, a menu of the
    /// layouts it can be given, and drops of sources or layouts handed to the data context's drop
    /// target.
    /// </summary>
    public class MonitorViewer : ItemsControl
    {
        public static readonly DependencyProperty MonitorProperty = DependencyProperty.Register(
            nameof(Monitor), typeof(MonitorModel), typeof(MonitorViewer), new PropertyMetadata(null, OnMonitorChanged));

        public MonitorViewer()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(CellLayoutPanel)));
            AllowDrop = true;
            Loaded += MonitorViewer_Loaded;
            Unloaded += MonitorViewer_Unloaded;
        }

        private IMonitorViewerRegistry _registry;

        public MonitorModel Monitor
        {
            get => (MonitorModel)GetValue(MonitorProperty);
            set => SetValue(MonitorProperty, value);
        }

        /// <summary>
        /// The tab definitions whose layouts the monitor can be given.
        /// </summary>
        public IEnumerable Layouts { get; set; }

        /// <summary>
        /// Runs with a ChangeMonitorLayoutModel when the user picks one of the Layouts.
        /// </summary>
        public ICommand LayoutSelectedCommand { get; set; }

        private static void OnMonitorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (MonitorViewer)d;
            // Unhooks the old monitor so it no longer refreshes this viewer.
            if (e.OldValue is MonitorModel oldMonitor)
            {
                oldMonitor.PropertyChanged -= viewer.Monitor_PropertyChanged;
            }
            if (e.NewValue is MonitorModel newMonitor)
            {
                newMonitor.PropertyChanged += viewer.Monitor_PropertyChanged;
            }
            // ItemsSource is a copied list. Later changes to Cells appear only when a Cells or
            // Layout change rebuilds it.
            viewer.ItemsSource = viewer.Monitor?.Cells?.ToList();
        }

        private void Monitor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MonitorModel.Cells) || e.PropertyName == nameof(MonitorModel.Layout))
            {
                ItemsSource = Monitor?.Cells?.ToList();
            }
            else if (e.PropertyName == nameof(MonitorModel.MaximizedCell))
            {
                // Maximizing only repositions the existing cell containers; the item list is not
                // rebuilt.
                foreach (var item in Items)
                {
                    (ItemContainerGenerator.ContainerFromItem(item) as MonitorWallDesignerItem)?.UpdateLayoutPosition();
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MonitorWallDesignerItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MonitorWallDesignerItem;
        }

        /// <summary>
        /// Setting the cell leaves the container's data context as the wall's data context.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The item keeps the wall's data context (the selector); the cell is handed on apart.
            ((MonitorWallDesignerItem)element).Cell = item as MonitorCellModel;
        }

        /// <summary>
        /// Clearing Cell keeps a removed or reused container from holding its old cell.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            ((MonitorWallDesignerItem)element).Cell = null;
            base.ClearContainerForItemOverride(element, item);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // The menu is rebuilt each time it opens, so it reflects the current Layouts and
            // Monitor. When there are no layouts, no menu is shown.
            var menu = new ContextMenu();
            foreach (var layout in Layouts ?? Enumerable.Empty<object>())
            {
                var request = new ChangeMonitorLayoutModel(Monitor, layout);
                // Each entry carries its own request for this monitor and that layout. It is
                // disabled if there is no command or no monitor.
                menu.Items.Add(new MenuItem
                {
                    Header = layout,
                    Command = LayoutSelectedCommand,
                    CommandParameter = request,
                    IsEnabled = LayoutSelectedCommand != null && Monitor != null
                });
            }
            ContextMenu = menu.Items.Count > 0 ? menu : null;
            base.OnContextMenuOpening(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            var dropInfo = CreateDropInfo(e);
            var target = WallDataContext as IDropTarget;
            target?.DragOver(dropInfo);
            // Without a drop target, nothing may be dropped.
            e.Effects = target != null ? dropInfo.Effects : DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            var dropInfo = CreateDropInfo(e);
            var target = WallDataContext as IDropTarget;
            if (target != null)
            {
                // The target records the accepted payload kind while checking the drop.
                target.DragOver(dropInfo);
                // Drops only what DragOver accepted, using the same dropInfo that carries the
                // recorded payload kind.
                if (dropInfo.Effects != DragDropEffects.None)
                {
                    target.Drop(dropInfo);
                }
            }
            // Handled even without a target, so the drag event does not bubble on to parents.
            e.Handled = true;
        }

        /// <summary>
        /// The wall view's data context; the viewer's own is its monitor position.
        /// </summary>
        private object WallDataContext => this.FindVisualParent<MonitorWallDesigner>()?.DataContext;

        private void MonitorViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // The wall's data context can be reached only once the viewer is in the visual tree.
            // It is kept so that Unloaded reaches the same registry after the viewer has left the
            // tree.
            _registry = WallDataContext as IMonitorViewerRegistry;
            if (Monitor != null)
            {
                // Only viewers with a monitor are registered, which is why Unregister checks for
                // one as well.
                _registry?.Register(this);
            }
        }

        private void MonitorViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Monitor != null)
            {
                _registry?.Unregister(this, Monitor.Id);
            }
            _registry = null;
        }

        private MonitorViewerDropInfo CreateDropInfo(DragEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            var item = source?.FindVisualParent<MonitorWallDesignerItem>();
            // If the pointer is not over a cell, the cell is null. If the source element is not a
            // FrameworkElement, the cell's container is used.
            return new MonitorViewerDropInfo(e.Data, Monitor, item?.Cell, source as FrameworkElement ?? item, this);
        }
    }
}
