using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The workstation's configured monitors and their check before the monitor configuration opens.
    /// </summary>
    public class MonitorConfigManager
    {
        private readonly IMonitorConfigRepository _repository;

        public MonitorConfigManager(IMonitorConfigRepository repository)
        {
            _repository = repository;
        }

        public IEnumerable<MonitorConfig> Monitors => _repository.MonitorConfigCollection;

        /// <summary>
        /// True when no two monitors share a monitor number or a decoder; each monitor's
        /// HasNonUniqueId tells whether it is one of a clashing pair.
        /// </summary>
        public bool VerifyMonitors(IList<MonitorConfig> monitors)
        {
            foreach (var monitor in monitors)
            {
                monitor.HasNonUniqueId = monitors.Any(other => !ReferenceEquals(other, monitor) &&
                    ((monitor.MonitorNumber.HasValue && other.MonitorNumber == monitor.MonitorNumber) ||
                     (!string.IsNullOrEmpty(monitor.DecoderId) && other.DecoderId == monitor.DecoderId)));
            }
            return monitors.All(m => !m.HasNonUniqueId);
        }
    }
}
