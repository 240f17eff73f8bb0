// Stand-in for the video management server's client SDK (Dranetia.Serenity): a relay output of a device, held in the in-memory system's data file.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerRelayOutput : ISerRelayOutput
    {
        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Whether the relay is activated.
        /// </summary>
        public bool Active { get; set; }

        [JsonIgnore]
        internal SerDevice Device { get; set; }

        public Task<bool> ActivateRelayAsync() => Switch(true);

        public Task<bool> DeactivateRelayAsync() => Switch(false);

        /// <summary>
        /// Only a relay of an online device switches.
        /// </summary>
        private Task<bool> Switch(bool active)
        {
            if (!string.Equals(Device?.State, "online", StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(false);
            }
            Active = active;
            return Task.FromResult(true);
        }
    }
}
