// Stand-in for GongSolutions.Wpf.DragDrop's IDropInfo: the dragged data and where it would land.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropInfo
    {
        object Data { get; }

        IDragInfo DragInfo { get; }

        object TargetItem { get; }

        IEnumerable TargetCollection { get; }

        int InsertIndex { get; }

        RelativeInsertPosition InsertPosition { get; }

        UIElement VisualTarget { get; }

        UIElement VisualTargetItem { get; }

        /// <summary>
        /// How the items of the target are laid out, which decides where an insert is drawn.
        /// </summary>
        System.Windows.Controls.Orientation VisualTargetOrientation { get; }

        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }
    }
}
