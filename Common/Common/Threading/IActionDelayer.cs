using System;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Coalesces calls that arrive close together into one delayed run of an action.
    /// </summary>
    public interface IActionDelayer : IDisposable
    {
        /// <summary>True while a run is pending.</summary>
        bool IsRunning { get; }

        void Execute(Action action);

        /// <summary>The action receives the number of calls that were coalesced into its run.</summary>
        void Execute(Action<int> action);

        /// <summary>Drops the pending run, if any.</summary>
        void Stop();
    }
}
