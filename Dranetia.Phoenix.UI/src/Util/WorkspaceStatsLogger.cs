using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// While started, logs how many workspaces, tabs and layouts the workspace manager holds, at
    /// a fixed interval.
    /// </summary>
    public class WorkspaceStatsLogger
    {
        private static readonly TimeSpan Interval = TimeSpan.FromMinutes(30);

        private readonly IWorkspaceManager _workspaceManager;
        private readonly IScheduler _scheduler;
        private readonly ITabLayoutManager _layoutManager;
        private IDisposable _subscription;

        public WorkspaceStatsLogger(IWorkspaceManager workspaceManager, IScheduler scheduler, ITabLayoutManager layoutManager)
        {
            _workspaceManager = workspaceManager;
            _scheduler = scheduler;
            _layoutManager = layoutManager;
        }

        public void Start()
        {
            // Disposing any earlier subscription first means a repeated Start still leaves one
            // timer running.
            Stop();
            // Observable.Interval fires first after one full interval, so nothing is logged for
            // the first 30 minutes.
            _subscription = Observable.Interval(Interval, _scheduler).Subscribe(_ => LogStats());
        }

        public void Stop()
        {
            _subscription?.Dispose();
            _subscription = null;
        }

        public void LogStats()
        {
            // Null collections are logged as 0 instead of throwing.
            Log.InfoFormat("Workspaces: {0}, tabs: {1}, layouts: {2}",
                _workspaceManager.WorkspaceDefinitions?.Count ?? 0,
                _workspaceManager.TabDefinitions?.Count ?? 0,
                _layoutManager.AllLayouts?.Count ?? 0);
        }
    }
}
