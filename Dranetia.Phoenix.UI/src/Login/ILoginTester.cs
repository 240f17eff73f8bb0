using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Tries a login to a system without keeping the connection, to learn whether the credentials or
    /// the single sign-on ticket are accepted there.
    /// </summary>
    public interface ILoginTester
    {
        Task<LoginTesterResult> TestLogin(string serverAddress, int serverPort, string userName, string password, string ssoTicket, bool useSingleSignOn);
    }
}
