using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Puts what the workstation knows of its decoders into the support package: the video engine's stand-in keeps
    /// no decoder logs, so the list of connected decoders (id and monitor) is written.
    /// </summary>
    public class DecoderLogsForSupport : IDecoderLogsForSupport
    {
        private const string DECODERS_FILE_NAME = "Decoders.txt";

        private readonly ITucsonConfig _tucsonConfig;

        public DecoderLogsForSupport(ITucsonConfig tucsonConfig)
        {
            _tucsonConfig = tucsonConfig;
        }

        public Task GetLogsFromDecoders(string destinationFolder)
        {
            Directory.CreateDirectory(destinationFolder);
            var lines = _tucsonConfig.Decoders.ToList().Select(d => $"{d.Id}\t{d.Monitor?.DeviceName}");
            File.WriteAllLines(Path.Combine(destinationFolder, DECODERS_FILE_NAME), lines);
            return Task.CompletedTask;
        }
    }
}
