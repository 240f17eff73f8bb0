using System.IO;
using System.Reflection;
using Dranetia.Phoenix.UI.Exports;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    /// <summary>
    /// The export player (part 001) where the client's ExportStreamingManager starts it: in the client's own folder,
    /// under the client's name for it (the build lays it there, and beside whatever references the client).
    /// </summary>
    public class ExportPlayerBesideClientTests
    {
        [Fact]
        public void TheClientsFolderHoldsTheExportPlayerUnderTheNameTheClientStarts()
        {
            string clientFolder = Path.GetDirectoryName(typeof(ExportStreamingManager).Assembly.Location);
            string player = Path.Combine(clientFolder, ExportConstants.EXPORT_STREAMING_PLAYER_PATH, ExportConstants.EXPORT_STREAMING_PLAYER_EXE);

            Assert.Equal("Dranetia.Phoenix.ExportPlayer", AssemblyName.GetAssemblyName(player).Name);
            Assert.True(File.Exists(player + ".config"));
        }
    }
}
