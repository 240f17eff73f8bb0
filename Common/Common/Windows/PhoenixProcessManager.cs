using System.IO;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Runs the client that the workstation data names, as long as the workstation is in shared display mode.
    /// </summary>
    public class PhoenixProcessManager : IPhoenixProcessManager
    {
        private readonly ProcessMonitor _processMonitor;
        private readonly IWorkstationDataRepository _workstationDataRepository;

        public PhoenixProcessManager(ProcessMonitor processMonitor, IWorkstationDataRepository workstationDataRepository)
        {
            _processMonitor = processMonitor;
            _workstationDataRepository = workstationDataRepository;
        }

        public bool IsConfigSharedDisplayMode()
        {
            // Calls Load each time rather than keeping a copy, so a changed mode is seen on the
            // next call.
            return _workstationDataRepository.Load().WorkstationMode == WorkstationModeOption.SharedDisplayMode;
        }

        public bool StartProcess()
        {
            var assemblyPath = _workstationDataRepository.Load().AssemblyPath;
            if (string.IsNullOrEmpty(assemblyPath) || !File.Exists(assemblyPath))
            {
                // The path is quoted, so an empty one shows as "" in the log.
                Log.Warn($"Can't start the client: the workstation data names no client program that exists (\"{assemblyPath}\").");
                return false;
            }

            // The predicate loads the data each time it runs, so it sees the current
            // DidUserInitiateShutdown rather than the value at start.
            _processMonitor.StartMonitoring(assemblyPath, () => !_workstationDataRepository.Load().DidUserInitiateShutdown);
            return true;
        }

        public bool IsProcessBeingMonitored()
        {
            return _processMonitor.IsMonitoring;
        }

        public bool StopProcess()
        {
            // Read before stopping, so the result reports whether monitoring was running before
            // this call.
            var wasMonitoring = _processMonitor.IsMonitoring;
            _processMonitor.StopMonitoring();
            return wasMonitoring;
        }
    }
}
