using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The settings kept for one monitor of the workstation.
    /// </summary>
    public class MonitorConfig : SeObservableObject
    {
        private int? _monitorNumber;

        /// <summary>
        /// The number the server knows this monitor by; null when none is set.
        /// </summary>
        public int? MonitorNumber
        {
            get => _monitorNumber;
            set => Set(nameof(MonitorNumber), ref _monitorNumber, value);
        }

        public MonitorConfig Clone()
        {
            return (MonitorConfig)MemberwiseClone();
        }
    }
}
