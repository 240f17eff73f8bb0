/*
 * Shows a sequence as a list box that supports rearranging items by drag and drop and accepts
 * dragged data sources. Drag and drop is handled by the two handler objects created in the
 * constructor. The control raises events before and after a rearrange and when data sources are
 * dropped. It also focuses the selected item's container and forwards scroll changes from its
 * templated scroll viewer. The custom drop handler sends launchable data-source payloads to the
 * control and gives every other drop to the base list handler.
 */
using GongSolutions.Wpf.DragDrop;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Util.DragDrop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Exposes the handlers and drop callbacks through IDragDropListControl so the shared list drop
    /// handler can call back into this control.
    /// </summary>
    public class SequenceListControl : ListBox, IDragDropListControl
    {
        private readonly ListControlDropHandler _dropHandler;
        private readonly ListControlDragHandler _dragHandler;
        private ScrollViewer _scrollViewer;
        public event ScrollChangedEventHandler ScrollChanged;

        public event EventHandler<BeforeDropArgs> BeforeItemsRearranged;
        public event EventHandler ItemsRearranged;
        public event EventHandler<DataSourceArgs> DataSourcesDropped;

        public SequenceListControl()
        {
            _dragHandler = new ListControlDragHandler();
            // The drop handler is given this control so that accepted data-source drops can be
            // raised as DataSourcesDropped.
            _dropHandler = new SequenceListControlDropHandler(this, typeof(ClipDragInsertAdorner));

            this.Loaded += SequenceListControl_Loaded;

            // Uses a property descriptor so the control observes its own SelectedItem changes,
            // including those from bindings.
            DependencyPropertyDescriptor
                .FromProperty(Selector.SelectedItemProperty, typeof(SequenceListControl)).
                AddValueChanged(this, SelectedItemPropertyChanged);
        }

        private void SelectedItemPropertyChanged(object sender, EventArgs e)
        {
            if (SelectedItem != null && IsEnabled)
            {
                // A container exists only for generated items; if the selected item is virtualized
                // away, nothing is focused.
                if (ItemContainerGenerator.ContainerFromItem(SelectedItem) is ListBoxItem itemContainer &&
                    !itemContainer.IsFocused)
                {
                    itemContainer.Focus();
                }
            }
        }

        private void SequenceListControl_Loaded(object sender, RoutedEventArgs e)
        {
            // _scrollViewer is set in OnApplyTemplate; if the template has no part named
            // "scrollViewer", neither the adorner settings nor scroll forwarding are applied.
            if (_scrollViewer != null)
            {
                // Now turn off the anti-aliasing for the drop target adorner (otherwise it draws funny)
                var adornerLayer = AdornerLayer.GetAdornerLayer(ClipDragInsertAdorner.GetAdornedElement(_scrollViewer));

                RenderOptions.SetEdgeMode(adornerLayer, EdgeMode.Aliased);
                adornerLayer.SnapsToDevicePixels = true;

                _scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _scrollViewer = GetTemplateChild("scrollViewer") as ScrollViewer;
        }

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Raised with the inner scroll viewer as sender, not this control.
            ScrollChanged?.Invoke(sender, e);
        }

        #region Drop Handler

        public ListControlDropHandler DropHandler => _dropHandler;

        #endregion // Drop Handler

        #region Drag Handler  

        public ListControlDragHandler DragHandler => _dragHandler;

        #endregion // Drag Handler      

        public void OnDropOccurred(IDropInfo dropInfo)
        {
            // Raised after any rearranging drop, with no detail about what moved.
            ItemsRearranged?.Invoke(this, new EventArgs());
        }

        internal void HandleDroppedDataSources(IDropInfo dropInfo, List<IDataSourceStartInfo> launchContents)
        {
            // Only LaunchDataSources and DropInfo are filled here; DataSources stays null.
            DataSourcesDropped?.Invoke(this, new DataSourceArgs()
            {
                LaunchDataSources = launchContents,
                DropInfo = dropInfo
            });
        }

        public void OnBeforeDrop(IDropInfo dropInfo, BeforeDropArgs bda)
        {
            // Handlers receive the same BeforeDropArgs instance the drop handler passed in, so any
            // changes they make are visible to it.
            BeforeItemsRearranged?.Invoke(this, bda);
        }
    }

    public class DataSourceArgs : EventArgs
    {
        public List<Common.Model.DataSourceModel> DataSources { get; set; }
        public IDropInfo DropInfo { get; internal set; }
        public List<IDataSourceStartInfo> LaunchDataSources { get; set; }
    }

    public class SequenceListControlDropHandler : ListControlDropHandler
    {
        private readonly SequenceListControl _sequenceListControl;

        public SequenceListControlDropHandler(SequenceListControl listControl, Type dropTargetAdornerType) : base(
            listControl, dropTargetAdornerType)
        {
            _sequenceListControl = listControl;
        }

        #region DropHandler

        public override void DragOver(IDropInfo dropInfo)
        {
            // Launch content with data sources is accepted as a drop; launch content without data
            // sources is neither accepted here nor passed to the base handler.
            if (dropInfo.Data is IDataObject data && data.IsValidLaunchContent())
            {
                var dropPayload = data.GetDropPayload();
                if (dropPayload.DataSources.Any())
                {
                    AcceptDragOver(dropInfo);
                    return;                    
                }
            }
            else
                base.DragOver(dropInfo);
        }

        public override void Drop(IDropInfo dropInfo)
        {
            // Valid launch content is handed to the control and never reaches the base rearranging
            // logic; everything else is treated as an item move.
            if (dropInfo.Data is IDataObject data && data.IsValidLaunchContent())
            {
                var dropPayload = data.GetDropPayload();
                _sequenceListControl.HandleDroppedDataSources(dropInfo, dropPayload.DataSources.ToList());
                return;
            }
            base.Drop(dropInfo);
        }

        #endregion
    }
}
