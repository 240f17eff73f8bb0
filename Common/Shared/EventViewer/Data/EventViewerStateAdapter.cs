using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Newtonsoft.Json;

namespace Dranetia.Phoenix.Shared.EventViewer.Data
{
    /// <summary>
    /// Turns the viewer's state into the text saved with a plugin or layout, and back.
    /// </summary>
    public class EventViewerStateAdapter
    {
        private readonly ILogger _logger;

        public EventViewerStateAdapter(ILogger logger)
        {
            _logger = logger;
        }

        public string Serialize(EventViewerStateModel state)
        {
            return JsonConvert.SerializeObject(state);
        }

        /// <summary>
        /// Throws on text that is not a saved state.
        /// </summary>
        public EventViewerStateModel Deserialize(string state)
        {
            _logger.Debug("Restoring the event viewer state.");
            return JsonConvert.DeserializeObject<EventViewerStateModel>(state) ?? new EventViewerStateModel();
        }
    }
}
