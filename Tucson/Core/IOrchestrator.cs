using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Starts and stops the video engine.
    /// </summary>
    public interface IOrchestrator
    {
        bool IsStarted { get; }

        Task StartAsync(string arguments);

        void Stop();
    }
}
