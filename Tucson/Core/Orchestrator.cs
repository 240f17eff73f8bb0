// Stand-in for the starter of the video engine's processes: a plain replacement that lets the client's code run.
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for the starter of the video engine's processes: there are none to start, so it is started at once.
    /// </summary>
    public class Orchestrator : IOrchestrator
    {
        public bool IsStarted { get; private set; }

        public Task StartAsync(string arguments)
        {
            Log.Debug("Video engine stand-in started");
            IsStarted = true;
            return Task.CompletedTask;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
