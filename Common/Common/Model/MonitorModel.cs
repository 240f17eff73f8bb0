using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A monitor of a system's monitor walls, as the client shows it.
    /// </summary>
    public class MonitorModel : SeObservableObject
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The number the system knows the monitor by; null when none is set.
        /// </summary>
        public int? Number { get; set; }

        public string DeviceId { get; set; }

        public string SystemId { get; set; }
    }
}
