using System;
using System.IO;
using BravaVia.Utilities;
using Xunit;

namespace Dranetia.Phoenix.Tests.BravaVia
{
    /// <summary>
    /// CurrentDirectory is process-wide, so tests in this collection must not run alongside each
    /// other.
    /// </summary>
    [CollectionDefinition("CurrentDirectory", DisableParallelization = true)]
    public class CurrentDirectoryCollection
    {
    }

    [Collection("CurrentDirectory")]
    public class NTPInstallerTests
    {
        [Fact]
        public void MeinbergServers_BecomeWindowsTimeServiceAddresses_AndAMissingConfigGivesNone()
        {
            // Mono has no Program Files folder, so NTPInstaller looks for NTP\etc\ntp.conf below the
            // current directory; elsewhere the file can't be staged without touching the machine.
            if (Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) != string.Empty)
            {
                // On a machine with Program Files the test passes without checking anything.
                return;
            }
            string previous = Environment.CurrentDirectory;
            string folder = Path.Combine(Path.GetTempPath(), "ntp_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "NTP", "etc"));
            try
            {
                Environment.CurrentDirectory = folder;
                // Before ntp.conf exists the result is an empty string.
                Assert.Equal(string.Empty, NTPInstaller.ReadAndPrepareServerAddressFromMeinbergNTPToWTS());

                File.WriteAllLines(Path.Combine(folder, "NTP", "etc", "ntp.conf"), new[]
                {
                    "# server 10.0.0.9 iburst",
                    "driftfile \"C:\\NTP\\etc\\ntp.drift\"",
                    "server 0.pool.ntp.org iburst",
                    "server timehost",
                    "restrict default nomodify"
                });
                // Commented and non-server lines are dropped; each server gets ",0x1" and the
                // entries are joined by spaces.
                Assert.Equal("0.pool.ntp.org,0x1 timehost,0x1", NTPInstaller.ReadAndPrepareServerAddressFromMeinbergNTPToWTS());
            }
            finally
            {
                // Restored before the delete so later tests don't run inside a deleted folder.
                Environment.CurrentDirectory = previous;
                Directory.Delete(folder, true);
            }
        }
    }
}
