// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a download reports back.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDownloadCallbacks
    {
        System.Action<long> ProgressChanged { get; }
        System.Action<bool, string> Completed { get; }
        System.Threading.CancellationTokenSource Cancellation { get; }
    }
}
