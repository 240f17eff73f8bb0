using System;
using System.Collections;
using System.Windows;
using Dranetia.Phoenix.Common.Model;
using GongSolutions.Wpf.DragDrop;

namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// A drag over or drop on a monitor (and the cell under the pointer, if any) of a monitor wall
    /// view. The drop target records there what kind of payload it accepted.
    /// </summary>
    public class MonitorViewerDropInfo : IDropInfo
    {
        public MonitorViewerDropInfo(object data, MonitorModel monitor, MonitorCellModel monitorCell,
            FrameworkElement dropTargetControl, UIElement visualTarget)
        {
            Data = data;
            Monitor = monitor;
            MonitorCell = monitorCell;
            DropTargetControl = dropTargetControl;
            VisualTarget = visualTarget;
        }

        public MonitorModel Monitor { get; }

        public MonitorCellModel MonitorCell { get; }

        /// <summary>
        /// The element the pointer is over.
        /// </summary>
        public FrameworkElement DropTargetControl { get; }

        public bool PayloadIsDataSources { get; set; }

        public bool PayloadIsTabDefinition { get; set; }

        public object Data { get; }

        public IDragInfo DragInfo => null;

        public object TargetItem => MonitorCell;

        public IEnumerable TargetCollection => Monitor?.Cells;

        public int InsertIndex => MonitorCell?.Index ?? 0;

        public RelativeInsertPosition InsertPosition => RelativeInsertPosition.TargetItemCenter;

        public UIElement VisualTarget { get; }

        public UIElement VisualTargetItem => DropTargetControl;

        public System.Windows.Controls.Orientation VisualTargetOrientation => System.Windows.Controls.Orientation.Vertical;

        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
