// Stand-in for the video management server's client SDK (Dranetia.Serenity): the count of an analytic counting line.
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ICounterAnalytic
    {
        bool HasResetCountPermission { get; }

        int Count { get; }

        Task<bool> ResetCount();
    }
}
