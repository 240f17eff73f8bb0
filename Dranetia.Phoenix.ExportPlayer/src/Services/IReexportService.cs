using System.Threading.Tasks;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.Services
{
    /// <summary>
    /// Used to kick off re-export
    /// </summary>
    public interface IReexportService
    {
        /// <summary>
        /// Starts the media re-export process based on the whether there are any Optera clips,
        /// if Optera, proceeds with Optera re-export
        /// </summary>
        Task Start( IReceiveReexportProgress receiver, ReexportModel reexportModel );

        /// <summary>
        /// Stop all re-export
        /// </summary>
        Task Stop();

        /// <summary>
        /// Tries to open a file explorer to the directory given
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <returns>False if it can't find explorer.exe</returns>
        bool TryOpenFolderAndSelectFile(string directoryPath);

        /// <summary>
        /// Cancels the current re-export running
        /// </summary>
        void CancelCurrentReexport();
    }
}
