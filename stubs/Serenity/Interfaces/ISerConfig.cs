// Stand-in for the video management server's client SDK (Dranetia.Serenity): the configuration of a system.
using System;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfig
    {
        Task<ISerConfigTime> GetConfigTimeAsync();
    }
}
