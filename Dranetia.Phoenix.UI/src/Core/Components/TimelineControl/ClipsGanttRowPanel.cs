/*
 * Arranges clip presenters in a Gantt row, first handing each child's placement info to the
 * thumbnail strip inside its template. A presenter with no template of its own that holds a video
 * clip borrows the video template from its selector.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class ClipsGanttRowPanel : GanttRowPanel
    {
        protected override void ArrangeChild( UIElement child, GanttRowPanelChildPlacementInfo childPlacementInfo )
        {
            var presenter = child as ContentPresenter;
            var template = presenter?.ContentTemplate;
            // if there's no specified ContentTemplate, attempt to load the right one
            //  based on the presenter content
            if (template == null && presenter?.Content is VideoClipModel)
            {
                template = (presenter?.ContentTemplateSelector as TimelineClipTemplateSelector)?.VideoTemplate;
            }

            if(template != null)
            {
                // FindName looks the part up in this presenter's instance of the template; if the
                // part is missing or is not a ThumbnailStripPanel, the strip is left unchanged.
                var itemsControl = template.FindName("PART_ThumbnailStripItemsControl", presenter) as ThumbnailStripPanel;

                if(itemsControl != null)
                    itemsControl.ParentPanelPlacementInfo = childPlacementInfo;
            }
            
            base.ArrangeChild( child, childPlacementInfo );
        }
    }
}
