using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Collects the logs of the workstation's decoders for a support package.
    /// </summary>
    public interface IDecoderLogsForSupport
    {
        Task GetLogsFromDecoders(string destinationFolder);
    }
}
