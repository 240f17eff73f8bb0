namespace Dranetia.Phoenix.Shared.EventViewer.Models
{
    /// <summary>
    /// One event as the viewer lists it: what happened, where, when, and on which system.
    /// </summary>
    public class EventModel
    {
        public string SystemName { get; set; }

        public string Time { get; set; }

        public string Name { get; set; }

        public string Source { get; set; }
    }
}
