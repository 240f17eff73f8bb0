/*
 * Result of validating credentials across several systems: a status for each system plus an
 * overall status.
 */
using System.Collections.Concurrent;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Login.Types
{
    public class ValidateCredentialsResult
    {
        #region PROPERTIES and CONSTRUCTOR

        /// <summary>
        /// Thread-safe dictionary, so several tasks may add statuses at once. Keys are SystemModel
        /// instances.
        /// </summary>
        public ConcurrentDictionary<SystemModel, LoginStatus> LoginStatuses { get; } = new ConcurrentDictionary<SystemModel, LoginStatus>();

        public ValidateCredentialsResult()
        {
        }

        public ValidateCredentialsResult(LoginStatus overallLoginStatus)
        {
            OverallLoginStatus = overallLoginStatus;
        }

        public LoginStatus OverallLoginStatus { get; internal set; }

        #endregion
    }
}
