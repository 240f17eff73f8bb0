/*
 * Decides whether single sign-on can be offered for a chosen system and, on request, proves it
 * with a test login. The service holds a PreLoginCheck handed in through SetPreLoginCheck; until
 * then IsSSOAvailable reads false and GetSingleSignOnInfo returns a result with no ticket. For a
 * normal server a ticket is requested for "HTTP/" plus the server address and, if verification is
 * wanted, passed to ILoginTester. In MSA mode the member systems are test-logged through
 * ParallelForEachAsync. Outcomes and errors come back in a SingleSignOnInfoModel instead of as
 * exceptions.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Services.SSO
{
    /// <summary>
    /// Setters are internal, so callers outside the assembly only read these values. IsSSOAvailable
    /// stays false and SSOError keeps its default unless a branch of GetSingleSignOnInfo sets them.
    /// </summary>
    public class SingleSignOnInfoModel : SeObservableObject
    {
        public bool IsSSOAvailable { get; internal set; }
        public string Username { get; internal set; }
        public SingleSignOnErrorType SSOError { get; internal set; }
        public SystemConfigurationModel SystemConfiguration { get; internal set; }
        public string SSOTicket { get; internal set; }
        public string AuthToken { get; internal set; }
    }

    /// <summary>
    /// A service responsible for getting SSO information. Before using methods in 
    /// this service, ensure that SetPreLoginCheck() is called.
    /// </summary>
    public class SingleSignOnService : ISingleSignOnService
    {
        private readonly ILoginTester _loginTester;
        private PreLoginCheck _preLoginCheck;

        public bool IsSSOAvailable => _preLoginCheck?.IsSSOAvailable ?? false;

        public string WindowsUserName => _preLoginCheck?.WindowsUserName ?? string.Empty;

        public SingleSignOnService(ILoginTester loginTester)
        {
            _loginTester = loginTester;
        }

        public string GetSSOTicket(string hostname)
        {
            // The service name is built as "HTTP/" plus the host: host server1 gives
            // "HTTP/server1". The ticket request itself is left to SingleSignOnHelper.
            return SingleSignOnHelper.GetSSOTicket("HTTP/" + hostname);
        }

        public async Task<SingleSignOnInfoModel> GetSingleSignOnInfo(SystemConfigurationModel systemConfiguration, IList<SystemConfigurationModel> msaSystemConfigs = null, bool verifySuccessfulLogin = false)
        {
            // SystemConfiguration is set before the try, so every result, including an error
            // result, names the system it refers to.
            SingleSignOnInfoModel response = new SingleSignOnInfoModel();
            response.SystemConfiguration = systemConfiguration;

            try
            {
                // local system config - no need to check for single sign on availability
                if (systemConfiguration is LocalSystemConfigurationModel)
                {
                    // Returns with IsSSOAvailable false; local systems never get a ticket.
                    return response;
                }

                // if the system is logged into the same domain as the server, we can get SSO info
                if (IsSSOAvailable)
                {
                    // skip sso info verification for MSA mode
                    if (systemConfiguration is MSASystemConfigurationModel)
                    {
                        // When verifying, msaSystemConfigs must be non-null because
                        // TestSystemsForSSO reads its Count. A null list ends in the general catch
                        // as OtherException.
                        if (verifySuccessfulLogin)
                        {
                            response.IsSSOAvailable = await TestSystemsForSSO(msaSystemConfigs);
                        }
                        else
                        {
                            response.IsSSOAvailable = true;
                        }

                        return response;
                    }

                    // ticket
                    response.SSOTicket = GetSSOTicket(systemConfiguration.ServerAddress);

                    // An empty ticket leaves IsSSOAvailable false without setting any error.
                    if (response.SSOTicket.HasValue())
                    {
                        if (verifySuccessfulLogin)
                        {
                            // When verification is requested, the result of this test login
                            // decides availability, not the mere presence of a ticket.
                            LoginTesterResult result = await _loginTester.TestLogin(systemConfiguration.ServerAddress, systemConfiguration.ServerPort, null, null, response.SSOTicket, true);
                            response.IsSSOAvailable = result.Success;
                        }
                        else
                        {
                            response.IsSSOAvailable = true;
                        }
                    }
                }
            }
            catch (ActiveDirectoryUnavailableException)
            {
                Log.Warn("Active Directory is unavailable");
                response.SSOError = SingleSignOnErrorType.ActiveDirectoryUnavailable;
            }
            catch (Exception ex)
            {
                Log.Error($"Error while checking for single sign on availability on server {systemConfiguration.ServerAddress}:{systemConfiguration.ServerPort}. Exception {ex}.");
                response.SSOError = SingleSignOnErrorType.OtherException;
            }

            return response;
        }
        /// <summary>
        /// More than 20 systems returns true at once with no test. Otherwise each system that
        /// yields a ticket is test-logged, with 20 and the token of cts passed to
        /// ParallelForEachAsync, and the first success cancels that token. Example: 21 systems
        /// gives true immediately; 3 systems where only the second logs in gives true.
        /// </summary>
        private async Task<bool> TestSystemsForSSO(IList<SystemConfigurationModel> systems)
        {
            if (systems.Count > 20)
            {
                return true;
            }

            bool successfulLoginFound = false;
            CancellationTokenSource cts = new CancellationTokenSource();
            
            await systems.ParallelForEachAsync(async system =>
            {
                var ticket = GetSSOTicket(system.ServerAddress);

                if (ticket.HasValue())
                {
                    LoginTesterResult result = await _loginTester.TestLogin(system.ServerAddress, system.ServerPort, null, null, ticket, true);
                    // A result that arrives after another system has already succeeded and
                    // cancelled the token is ignored.
                    if (cts.IsCancellationRequested)
                    {
                        return;
                    }

                    if (result.Success)
                    {
                        successfulLoginFound = true;
                        cts.Cancel();
                    }
                }
            }, 20, cts.Token).ConfigureAwait(false);

            // False when no system produced a ticket or every test login failed.
            return successfulLoginFound;
        }

        /// <summary>
        /// Must be called before the other members give useful answers. Passing null puts the
        /// service back to reporting no SSO.
        /// </summary>
        public void SetPreLoginCheck(PreLoginCheck preLoginCheck)
        {
            _preLoginCheck = preLoginCheck;
        }

        public string GetSSOTicket(SystemModel system) => GetSSOTicket(system.Address);
    }
}
