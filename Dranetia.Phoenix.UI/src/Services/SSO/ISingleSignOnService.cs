/*
 * Reports whether SSO is available and the Windows user name, and produces an SSO ticket for
 * either a host name or a system model. It asynchronously gathers sign-on info for one system
 * configuration plus optional further configurations, and it can verify that login succeeds. A
 * pre-login check can also be set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;

namespace Dranetia.Phoenix.UI.Services.SSO
{
	public interface ISingleSignOnService
	{
		bool IsSSOAvailable { get; }

		string WindowsUserName { get; }

		string GetSSOTicket(string hostname);
		string GetSSOTicket(SystemModel system);

		Task<SingleSignOnInfoModel> GetSingleSignOnInfo(
            SystemConfigurationModel systemConfiguration, 
            IList<SystemConfigurationModel> msaSystemConfigs = null,
            bool verifySuccessfulLogin = false);

        void SetPreLoginCheck(PreLoginCheck preLoginCheck);
	}
}
