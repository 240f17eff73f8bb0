using System.Collections.Generic;
using System.Windows;
using Dranetia.Phoenix.Common.Components.Panels;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Tucson.Controls;

namespace Dranetia.Phoenix.UI.Tab
{
    public class TabCellLayoutPanel : CellLayoutPanel
    {
        protected override void OnRowOrColumnChanged(DependencyObject container)
        {
            base.OnRowOrColumnChanged(container);
            // Kept until the next arrange pass, then handled in one batch.
            _changedContainers.Add(container);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = base.ArrangeOverride(finalSize);

            //Defere the call to ensure alignment with the video after the size and position changes are applied.
            Dispatcher.InvokeAsync(() =>
            {
                //The size or position of the video should changed after dispatch events are complete.
                //Notify overlays that contain VideoWindows now
                try
                {
                    foreach (var container in _changedContainers)
                    {
                        foreach (var overlayPanel in container.FindVisualChildren<OverlayPanel>())
                        {
                            overlayPanel.OnVideoMoved();
                        }
                    }
                }
                finally
                {
                    // Cleared even if a notification throws, so stale containers are not notified
                    // again.
                    _changedContainers.Clear();
                }
            });

            return size;
        }

        /// <summary>
        ///     Container that changed during the layout update. We collect these because calling OnVideoMove will cause a layout update that will
        ///     cause our notification to be out of date, it will occurr as the resize occurs.
        /// </summary>
        private readonly HashSet<DependencyObject> _changedContainers = new HashSet<DependencyObject>();
    }
}
