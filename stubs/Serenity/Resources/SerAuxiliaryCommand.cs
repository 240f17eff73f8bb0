// Stand-in for the video management server's client SDK (Dranetia.Serenity): an auxiliary command (wiper, IR...) of a device, held in the in-memory system's data file.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerAuxiliaryCommand : ISerAuxiliaryCommand
    {
        public AuxiliaryCommandType Type { get; set; }
        public string VendorCommand { get; set; }

        [JsonIgnore]
        internal SerDevice Device { get; set; }

        /// <summary>
        /// Only an online device takes the command.
        /// </summary>
        public Task<bool> Trigger()
        {
            return Task.FromResult(string.Equals(Device?.State, "online", StringComparison.OrdinalIgnoreCase));
        }
    }
}
