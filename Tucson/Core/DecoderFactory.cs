// Stand-in for the video engine's decoder factory: keeps the decoders the monitors are connected to and reaches no decoder device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for the video engine's decoder factory: keeps the decoders the monitors are connected to; it reaches no
    /// decoder device.
    /// </summary>
    public class DecoderFactory : IDecoderFactory
    {
        /// <summary>
        /// Also guards the shared Decoders list: the factory changes both only under this lock.
        /// </summary>
        private readonly Dictionary<MonitorConfig, DecoderBase> _decoders = new Dictionary<MonitorConfig, DecoderBase>();
        private readonly ITucsonConfig _tucsonConfig;

        public DecoderFactory(ITucsonConfig tucsonConfig)
        {
            _tucsonConfig = tucsonConfig;
        }

        public bool HasEnhancedDecoders
        {
            get
            {
                lock (_decoders)
                {
                    // Enhanced means a connected monitor whose option is Network.
                    return _decoders.Keys.Any(c => c.ConnectionOption == ConnectionOption.Network);
                }
            }
        }

        public bool IsDecoderConnected(string monitorId)
        {
            lock (_decoders)
            {
                // Matched by device name; a null monitorId matches a config whose Monitor is null.
                return _decoders.Keys.Any(c => c.MonitorId == monitorId);
            }
        }

        public Task AddDecoder(MonitorConfig config)
        {
            lock (_decoders)
            {
                // Adding again replaces the earlier decoder, so the shared list holds one for each
                // config.
                if (_decoders.TryGetValue(config, out var previous))
                {
                    _tucsonConfig.Decoders.Remove(previous);
                }
                // Monitor is the config's own MonitorInfo object, not a copy, so the decoder sees
                // later moves.
                var decoder = new DecoderBase(config.DecoderId ?? config.MonitorId) { Monitor = config.Monitor };
                _decoders[config] = decoder;
                _tucsonConfig.Decoders.Add(decoder);
            }
            Log.DebugFormat1("Decoder added for monitor [decoder: {0}]", config.DecoderId);
            return Task.CompletedTask;
        }

        public Task RemoveDecoder(MonitorConfig config, bool disconnect)
        {
            lock (_decoders)
            {
                // Removing a config without a decoder does nothing here.
                if (_decoders.TryGetValue(config, out var decoder))
                {
                    _decoders.Remove(config);
                    _tucsonConfig.Decoders.Remove(decoder);
                }
            }
            // Only disconnect changes ConnectionState; its change event fires outside the lock.
            if (disconnect)
            {
                config.ConnectionState = ConnectionState.Disconnected;
            }
            return Task.CompletedTask;
        }

        public Task RebootDecoder(MonitorConfig config)
        {
            // Without a connected decoder this throws at the call, not as a faulted task.
            return RequireDecoder(config);
        }

        public Task RestoreDecoderDefaults(MonitorConfig config)
        {
            return RequireDecoder(config);
        }

        public async Task RemoveAllEnhancedDecoders()
        {
            List<MonitorConfig> enhanced;
            lock (_decoders)
            {
                // Copied under the lock because RemoveDecoder changes the dictionary while the
                // loop runs.
                enhanced = _decoders.Keys.Where(c => c.ConnectionOption == ConnectionOption.Network).ToList();
            }
            foreach (var config in enhanced)
            {
                await RemoveDecoder(config, true);
            }
        }

        private Task RequireDecoder(MonitorConfig config)
        {
            lock (_decoders)
            {
                if (!_decoders.ContainsKey(config))
                {
                    throw new InvalidOperationException($"No decoder is connected for decoder id {config.DecoderId}.");
                }
            }
            return Task.CompletedTask;
        }
    }
}
