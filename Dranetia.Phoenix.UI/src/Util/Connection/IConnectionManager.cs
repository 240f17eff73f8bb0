/*
 * Declares how known systems are tracked by connection state in four SystemModel collections.
 * Connect, Disconnect and Reconnect act on one system, and IsConnected looks a system up by its
 * string id.
 */
using Dranetia.Phoenix.Common.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Util.Connection
{
    public interface IConnectionManager
    {
        IEnumerable<SystemModel> KnownSystems { get; }
        IEnumerable<SystemModel> OnlineSystems { get; }
        IEnumerable<SystemModel> OfflineSystems { get; }
        IEnumerable<SystemModel> FailedSystems { get; }

        bool IsConnected(string systemId);
        /// <summary>
        /// Callers that leave out the flag pass true.
        /// </summary>
        Task Connect(SystemModel system, bool clearUserNameAndPasswordOnFailure = true);
        Task Disconnect(SystemModel system);
        Task<bool> Reconnect(SystemModel system);

        void ListenForSerenityExceptions();
        void StopListeningForSerenityExceptions();

        void OnUserDismissedWarning();

        void ClearSystemConnectionStatuses();
    }
}
