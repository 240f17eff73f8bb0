using Dranetia.Serenity.Interfaces;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Dispose when done so the link to the external tools app is released.
    /// </summary>
    public interface IDranetiaToolsManager : IDisposable
    {
        // Alerts Dranetia Tools to open and load a specific camera; OR
        Task Open(ISerDataSource serDataSource);

        // Alerts Dranetia Tools to open.
        Task Open();

        /// <summary>
        /// Check this before calling Open, since the app may not be installed.
        /// </summary>
        bool AppExists { get; }
    }
}
