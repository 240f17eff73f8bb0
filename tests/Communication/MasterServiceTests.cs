using System.Collections.Generic;
using System.Diagnostics;
using Dranetia.Phoenix.Communication;
using Dranetia.Phoenix.DataTypes.Enum;
using Xunit;

namespace Dranetia.Phoenix.Tests.Communication
{
    /// <summary>
    /// Shares the WorkstationData.xml collection so no other test rewrites that file while the
    /// service runs.
    /// </summary>
    [Collection(WorkstationDataFile.COLLECTION)]
    public class MasterServiceTests
    {
        [Fact]
        public void Start_WhenAlreadyRunning_WarnsAndStartsAgain()
        {
            var log = new LogLines();
            // Trace.Listeners is global; the listener is added before Start so its messages are
            // caught.
            Trace.Listeners.Add(log);
            var service = new MasterService();
            using (var workstationData = new WorkstationDataFile())
            {
                workstationData.Write(WorkstationModeOption.Standard, null);
                try
                {
                    service.Start();
                    service.Start();
                }
                finally
                {
                    // Stop and removal sit in finally, so a failing Start leaves neither a running
                    // service nor a stray listener.
                    service.Stop();
                    Trace.Listeners.Remove(log);
                }
            }

            Assert.Contains(log.Lines, line => line.Contains("Service was asked to start but is already running."));
            // Both calls log "Service started.", so the second start is not skipped.
            Assert.Equal(2, log.Lines.FindAll(line => line.Contains("Service started.")).Count);
        }

        private class LogLines : TraceListener
        {
            public List<string> Lines { get; } = new List<string>();

            public override void Write(string message)
            {
                // Trace can write from other threads, so additions are serialised.
                lock (Lines)
                {
                    Lines.Add(message);
                }
            }

            public override void WriteLine(string message)
            {
                Write(message);
            }
        }
    }
}
