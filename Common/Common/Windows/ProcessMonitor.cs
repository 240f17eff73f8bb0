using System;
using System.Diagnostics;
using System.IO;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Starts a program and, at each run of its action scheduler, starts it again when no process of it runs.
    /// </summary>
    public class ProcessMonitor
    {
        private readonly ActionScheduler _actionScheduler;
        private readonly object _sync = new object();
        private string _fileName;
        private Func<bool> _startAgain;

        public ProcessMonitor(ActionScheduler actionScheduler)
        {
            _actionScheduler = actionScheduler;
        }

        public bool IsMonitoring => _actionScheduler.IsRunning;

        /// <summary>
        /// Starts the program unless it runs already, then watches it; startAgain says whether a program that exited is started again.
        /// </summary>
        public void StartMonitoring(string fileName, Func<bool> startAgain)
        {
            lock (_sync)
            {
                _fileName = fileName;
                _startAgain = startAgain;
                if (!IsRunning(fileName))
                {
                    StartProgram(fileName);
                }
                _actionScheduler.Start(CheckProgram);
            }
        }

        public void StopMonitoring()
        {
            lock (_sync)
            {
                _actionScheduler.Stop();
                _fileName = null;
            }
        }

        private void CheckProgram()
        {
            lock (_sync)
            {
                try
                {
                    if (_fileName == null || IsRunning(_fileName) || !_startAgain())
                    {
                        return;
                    }

                    Log.Warn($"{_fileName} is not running; starting it again.");
                    StartProgram(_fileName);
                }
                catch (Exception e)
                {
                    Log.Error($"Could not check {_fileName}.", e);
                }
            }
        }

        private static bool IsRunning(string fileName)
        {
            var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileName));
            foreach (var process in processes)
            {
                process.Dispose();
            }
            return processes.Length > 0;
        }

        private static void StartProgram(string fileName)
        {
            try
            {
                Log.Info($"Starting {fileName}.");
                var startInfo = new ProcessStartInfo(fileName)
                {
                    WorkingDirectory = Path.GetDirectoryName(fileName),
                    UseShellExecute = false
                };
                Process.Start(startInfo)?.Dispose();
            }
            catch (Exception e)
            {
                Log.Error($"Could not start {fileName}.", e);
            }
        }
    }
}
