// Stand-in for the video management server's client SDK (Dranetia.Serenity): a situation (event type) of a system and how it notifies.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSituation
    {
        string Name { get; set; }
        string SituationType { get; }
        string OppositeSituationType { get; }
        string SystemId { get; }
        string SourceDeviceId { get; }
        bool? Notify { get; set; }
        bool PopupBanner { get; }
        bool ExpandBanner { get; }
        bool AudibleNotify { get; }
        int AudibleLoopDelay { get; }
        int AudiblePlayCount { get; }
        int AutoAck { get; }
        IList<int> SnoozeIntervals { get; }
        Task<SerByteArray> GetAudioAsync(bool force = false, DateTime? from = null);
    }
}
