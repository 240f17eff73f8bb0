/*
 * Defines an asynchronous check that runs against a system object and its address.
 */
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login.PostLoginChecks
{
    public interface ISystemCheck
    {
        Task Run(ISerSystem serSystem, string systemAddress);
    }
}
