using System.Collections.Generic;
using System.Threading.Tasks;
using Size = System.Windows.Size;
using Dranetia.Phoenix.Common.Windows;
using Duration = NodaTime.Duration;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Starts and stops the video engine.
    /// </summary>
    public interface IOrchestrator
    {
        bool IsStarted { get; }

        Task StartAsync(string arguments);

        void Stop();

        /// <summary>
        /// Whether network (enhanced) decoders show video on the workstation's monitors.
        /// </summary>
        bool HasEnhancedDecoders { get; }

        /// <summary>
        /// Puts a window's video layer under the engine's control (its underlay follows the window).
        /// </summary>
        void Register(ILayer layer);

        /// <summary>
        /// Removes what was drawn on a graphics layer of the video.
        /// </summary>
        void ClearGraphicLayer(int layerId);

        /// <summary>
        /// The decoders whose output resolution is not their monitor's, with the resolution they use.
        /// </summary>
        Task<IDictionary<DecoderBase, Size>> GetMismatchedDecoderResolutions();

        /// <summary>
        /// The decoders (by id) whose clock is off the workstation's by more than the maximum, with the offset.
        /// </summary>
        Task<IDictionary<int, Duration>> GetDecodersWithDivergentTime(Duration maximumDivergence);
    }
}
