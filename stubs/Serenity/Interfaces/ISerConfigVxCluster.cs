// Stand-in for the video management server's client SDK (Dranetia.Serenity): the cluster configuration of a system.
using System;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigVxCluster
    {
        Task<ISerConfigTime> GetConfigTimeAsync();
    }
}
