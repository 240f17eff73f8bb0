using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Communication.Services;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Enum;
using Xunit;

namespace Dranetia.Phoenix.Tests.Communication
{
    /// <summary>
    /// Shared display mode as MasterService creates it: the workstation data that the client wrote decides
    /// whether the service runs the client. The client here is a script that notes each start.
    /// </summary>
    [Collection(WorkstationDataFile.COLLECTION)]
    public class SharedDisplayServiceTests : IDisposable
    {
        private readonly WorkstationDataFile _workstationData = new WorkstationDataFile();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SharedDisplayServiceTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _client;
        private readonly string _starts;
        private readonly SharedDisplayService _service = new SharedDisplayService(new NewBackgroundThreadScheduler("SharedDisplayService"));

        public SharedDisplayServiceTests()
        {
            Directory.CreateDirectory(_folder);
            _client = Path.Combine(_folder, "FakeClient");
            _starts = Path.Combine(_folder, "starts.txt");
            // Each run appends a line to starts.txt, then sleeps 3 seconds so the process is still
            // running when the test checks.
            File.WriteAllText(_client, "#!/bin/sh\necho started >> \"$(dirname \"$0\")/starts.txt\"\nsleep 3\n");
            // The script needs the execute bit before the service can start it; chmod makes this
            // test Unix-only.
            Process.Start("chmod", $"+x \"{_client}\"").WaitForExit();
        }

        [Fact]
        public void NotConfigured_StartsNothing()
        {
            _workstationData.Write(WorkstationModeOption.Standard, _client);

            Assert.False(_service.IsConfiguredForSharedDisplay());
            Assert.False(_service.StartSharedDisplayMode());
            Assert.False(_service.IsSharedDisplayModeRunning());
            // Gives a start on the background scheduler time to write starts.txt, so its absence
            // means nothing ran.
            Thread.Sleep(500);
            Assert.False(File.Exists(_starts));
        }

        [Fact]
        public void Configured_StartsTheClientAndWatchesItUntilStopped()
        {
            _workstationData.Write(WorkstationModeOption.SharedDisplayMode, _client);

            Assert.True(_service.IsConfiguredForSharedDisplay());
            Assert.True(_service.StartSharedDisplayMode());
            Assert.True(_service.IsSharedDisplayModeRunning());
            // The client starts on the scheduler's thread, so the test waits up to 10 seconds for
            // its first line.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(_starts), TimeSpan.FromSeconds(10)));

            Assert.True(_service.StopSharedDisplayMode());
            Assert.False(_service.IsSharedDisplayModeRunning());
        }

        [Fact]
        public void Configured_WithoutTheClientProgram_DoesNotStart()
        {
            // Configured for shared display, but the client path doesn't exist.
            _workstationData.Write(WorkstationModeOption.SharedDisplayMode, Path.Combine(_folder, "Missing.exe"));

            Assert.True(_service.IsConfiguredForSharedDisplay());
            Assert.False(_service.StartSharedDisplayMode());
            Assert.False(_service.IsSharedDisplayModeRunning());
        }

        [Fact]
        public void WithoutAProcessManager_Throws()
        {
            Assert.Throws<ArgumentNullException>(() => new SharedDisplayService((IPhoenixProcessManager)null));
        }

        public void Dispose()
        {
            // Stopped first so the client isn't left running once the data file and folder are
            // gone.
            _service.StopSharedDisplayMode();
            _workstationData.Dispose();
            try
            {
                // An IOException on delete is ignored so cleanup never fails a test.
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
