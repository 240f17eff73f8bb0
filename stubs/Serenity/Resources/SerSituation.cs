// Stand-in for the video management server's client SDK (Dranetia.Serenity): a situation held by an in-memory system.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Resources
{
    public class SerSituation : ISerSituation
    {
        public string Name { get; set; }
        public string SituationType { get; set; }
        public string OppositeSituationType { get; set; }
        public string SystemId { get; set; }
        public string SourceDeviceId { get; set; }
        public bool? Notify { get; set; }
        public bool PopupBanner { get; set; } = true;
        public bool ExpandBanner { get; set; }
        public bool AudibleNotify { get; set; }
        public int AudibleLoopDelay { get; set; }
        public int AudiblePlayCount { get; set; }
        public int AutoAck { get; set; }
        public IList<int> SnoozeIntervals { get; set; } = new List<int>();

        /// <summary>
        /// The stand-in holds no sounds for its situations.
        /// </summary>
        public Task<SerByteArray> GetAudioAsync(bool force = false, DateTime? from = null)
        {
            return Task.FromResult<SerByteArray>(null);
        }
    }
}
