using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Tests a login by opening a client on the system through the SDK and closing it again.
    /// </summary>
    public class LoginTester : ILoginTester
    {
        private readonly ISerClientFactory _serClientFactory;

        public LoginTester(ISerClientFactory serClientFactory)
        {
            _serClientFactory = serClientFactory;
        }

        public async Task<LoginTesterResult> TestLogin(string serverAddress, int serverPort, string userName, string password, string ssoTicket, bool useSingleSignOn)
        {
            var result = new LoginTesterResult();
            try
            {
                // Either the credentials or the SSO ticket is sent, never both. Any port other
                // than NON_SSL_PORT is treated as SSL. The client is disposed at once.
                using (await _serClientFactory.CreateClientAsync(serverAddress, useSingleSignOn ? null : userName, useSingleSignOn ? null : password,
                    serverPort, serverPort != ConfigurationModel.NON_SSL_PORT, null, ssoTicket: useSingleSignOn ? ssoTicket : null))
                {
                    result.Success = true;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            // Success stays false when creating the client throws.
            return result;
        }
    }
}
