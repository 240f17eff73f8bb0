/*
 * Outcome of one login attempt. It holds the connection state, the success flag, the error text or
 * exception, the resulting Serenity system and user, and the inputs that produced it. Setters are
 * internal, so only this assembly fills it in.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login.Types
{
    public class LoginAttemptResult
    {
        #region PROPERTIES and CONSTRUCTOR

        /// <summary>
        /// Starts as Unknown and keeps that value unless a login path sets it, as the successful
        /// executor paths do with Connected.
        /// </summary>
        public SystemConnectionState ConnectionState { get; internal set; } = SystemConnectionState.Unknown;

        public LoginAttemptResult()
        {
        }

        public LoginAttemptResult(LoginType loginType, SystemConfigurationModel systemConfiguration)
        {
            LoginType = loginType;
            SystemConfiguration = systemConfiguration;
        }

        public SystemModel System { get; internal set; }

        public Exception Exception { get; internal set; }

        public ISerSystem SerSystem { get; internal set; }

        public ISerUser SerUser { get; internal set; }

        public bool Success { get; internal set; }

        public string ErrorMessage { get; internal set; }

        public SystemConfigurationModel SystemConfiguration { get; internal set; }

        /// <summary>
        /// Set by the multi-system login on success to the list of systems that were validated.
        /// </summary>
        public IList<SystemModel> MSASystems { get; internal set; }

        public LoginType LoginType { get; internal set; }

        public string LoginName { get; internal set; }

        public bool UseSingleSignOn { get; internal set; }

        public bool UserCanceled { get; internal set; }

        #endregion
    }
}
