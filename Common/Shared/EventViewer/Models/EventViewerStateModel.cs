using System.Collections.Generic;

namespace Dranetia.Phoenix.Shared.EventViewer.Models
{
    /// <summary>
    /// What the viewer restores when it is opened again: the systems shown and the filter text.
    /// </summary>
    public class EventViewerStateModel
    {
        public List<string> SelectedSystemIds { get; set; } = new List<string>();

        public string FilterText { get; set; } = string.Empty;
    }
}
