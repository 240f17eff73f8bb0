// Stand-in for the video management server's client SDK (Dranetia.Serenity): a data source as an in-memory system holds it.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerDataSource
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int? Number { get; set; }

        /// <summary>
        /// Which input of its device an input data source is (the alarm index its device's events carry).
        /// </summary>
        public int? Index { get; set; }
        public string IP { get; set; }
        public string State { get; set; } = "online";
        public string DeviceId { get; set; }
        public DataSourceType DataSourceType { get; set; } = DataSourceType.CAMERA;
        public bool Enabled { get; set; } = true;
        public bool IsPTZ { get; set; }
        public bool IsImmersive { get; set; }
        public bool Live { get; set; } = true;
        public bool Recorded { get; set; }
        public bool Recording { get; set; }

        /// <summary>
        /// The streams the data source is served on (live); its recordings are served on the same streams.
        /// </summary>
        public List<SerDataInterface> DataInterfaces { get; set; } = new List<SerDataInterface>();

        /// <summary>
        /// The audio data source linked to this camera, if any.
        /// </summary>
        public string AudioDataSourceId { get; set; }

        /// <summary>
        /// The recordings held for the data source.
        /// </summary>
        public List<SerClip> Clips
        {
            get => _clips ?? (_clips = new List<SerClip>());
            set => _clips = value;
        }

        private List<SerClip> _clips;
        public SerPtzLimits PtzLimits { get; set; }
        public SerLimit PresetIndexRange { get; set; }
        public SerPtzPresets Presets { get; set; }
        public bool LinkedPtz { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        internal InMemory.InMemoryPtzController.State PtzState { get; set; }
    }
}
