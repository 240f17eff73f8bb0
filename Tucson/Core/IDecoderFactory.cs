using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Connects the workstation's monitors to their decoders: local drawing or an enhanced (network) decoder.
    /// </summary>
    public interface IDecoderFactory
    {
        /// <summary>
        /// Whether a network decoder is connected to one of the monitors.
        /// </summary>
        bool HasEnhancedDecoders { get; }

        /// <summary>
        /// Whether a decoder is connected to the monitor.
        /// </summary>
        bool IsDecoderConnected(string monitorId);

        Task AddDecoder(MonitorConfig config);

        Task RemoveDecoder(MonitorConfig config, bool disconnect);

        Task RebootDecoder(MonitorConfig config);

        Task RestoreDecoderDefaults(MonitorConfig config);

        Task RemoveAllEnhancedDecoders();
    }
}
