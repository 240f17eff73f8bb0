using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// The video that started playing under the plugin; built with CreateBuilder.
    /// </summary>
    public class PlayingState
    {
        public string VideoDatasourceId { get; private set; }

        public bool IsLive { get; private set; }

        public DateTime? AnchorTime { get; private set; }

        public DateTime? InitiationTime { get; private set; }

        /// <summary>
        /// Speed is 0 unless the builder sets it, since double defaults to 0.
        /// </summary>
        public double Speed { get; private set; }

        /// <summary>
        /// Setters are private; only the nested Builder can set the properties.
        /// </summary>
        public static Builder CreateBuilder()
        {
            return new Builder();
        }

        public class Builder
        {
            private readonly PlayingState _state = new PlayingState();

            public Builder VideoDatasourceId(string id) { _state.VideoDatasourceId = id; return this; }

            public Builder Live(bool isLive) { _state.IsLive = isLive; return this; }

            public Builder AnchorTime(DateTime? time) { _state.AnchorTime = time; return this; }

            public Builder InitiationTime(DateTime? time) { _state.InitiationTime = time; return this; }

            public Builder Speed(double speed) { _state.Speed = speed; return this; }

            /// <summary>
            /// Returns the builder's own instance, so later builder calls still change it; use one
            /// builder per state.
            /// </summary>
            public PlayingState Build() => _state;
        }
    }
}
