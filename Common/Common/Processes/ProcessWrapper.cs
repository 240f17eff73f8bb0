using System;
using System.Diagnostics;

namespace Dranetia.Phoenix.Common.Processes
{
    public class ProcessWrapper : IProcess
    {
        private readonly Process _process;

        public ProcessWrapper(Process process)
        {
            _process = process;
            // Process raises Exited only while this is set, so it is set before any handler is
            // attached.
            _process.EnableRaisingEvents = true;
        }

        public int Id => _process.Id;

        public bool HasExited => _process.HasExited;

        public event EventHandler Exited
        {
            add => _process.Exited += value;
            remove => _process.Exited -= value;
        }
    }
}
