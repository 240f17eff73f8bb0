// Stand-in for the starter of the video engine's processes: a plain replacement that lets the client's code run.
using System.Collections.Generic;
using System.Threading.Tasks;
using Size = System.Windows.Size;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Windows;
using Duration = NodaTime.Duration;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for the starter of the video engine's processes: there are none to start, so it is started at once.
    /// </summary>
    public class Orchestrator : IOrchestrator
    {
        private readonly IDecoderFactory _decoderFactory;

        public Orchestrator(IDecoderFactory decoderFactory)
        {
            _decoderFactory = decoderFactory;
        }

        public bool IsStarted { get; private set; }

        public bool HasEnhancedDecoders => _decoderFactory.HasEnhancedDecoders;

        /// <summary>
        /// The stand-in engine draws no graphics, so a layer is always clear.
        /// </summary>
        public void ClearGraphicLayer(int layerId)
        {
        }

        /// <summary>
        /// The stand-in engine draws on no layer, so it keeps none.
        /// </summary>
        public void Register(ILayer layer)
        {
        }

        /// <summary>
        /// The stand-in's decoders draw at their monitor's resolution: none mismatched.
        /// </summary>
        public Task<IDictionary<DecoderBase, Size>> GetMismatchedDecoderResolutions()
        {
            return Task.FromResult<IDictionary<DecoderBase, Size>>(new Dictionary<DecoderBase, Size>());
        }

        /// <summary>
        /// The stand-in's decoders run on the workstation's clock: none diverges.
        /// </summary>
        public Task<IDictionary<int, Duration>> GetDecodersWithDivergentTime(Duration maximumDivergence)
        {
            return Task.FromResult<IDictionary<int, Duration>>(new Dictionary<int, Duration>());
        }

        public Task StartAsync(string arguments)
        {
            Log.Debug("Video engine stand-in started");
            IsStarted = true;
            return Task.CompletedTask;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
