/*
 * Defines the user login flow against one or more systems. One login overload takes a user name
 * and a masked-text password provider, not a plain string. The other takes a SystemModel. Both
 * return a LoginAttemptResult, which has the type that LoginToServerSucceeded accepts. Credential
 * validation accepts a CancellationToken, and the logout site defaults to null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Login.Types;

namespace Dranetia.Phoenix.UI.Login
{
    public interface IUserLoginService
    {
        Task<LoginAttemptResult> AttemptLogin(string userName, IHaveMaskedText passwordProvider);
        Task<LoginAttemptResult> AttemptLogin(SystemModel site);
        Task<ValidateCredentialsResult> ValidateCredentials(IList<SystemModel> systems, CancellationToken cancelToken);
        Task AttemptLogout(SystemModel site = null);
        Task LoginToServerSucceeded(LoginAttemptResult result);
        void ConnectToSystemSucceeded(SystemModel site);
        void DisconnectToSystemSucceeded(SystemModel site);
        Task CheckTimeOnSystemsAsync();
        bool PromptForLocalAdminIfNeeded();
    }
}
