using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Serenity.Transport;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The check before login: a workstation outside a domain gets no single sign-on, and MSA is
    /// offered only with more than one system.
    /// </summary>
    public class PreLoginCheckTests
    {
        [Fact]
        public async System.Threading.Tasks.Task WithoutADomain_SingleSignOnIsOff_AndMsaNeedsTwoSystems()
        {
            var sso = new SingleSignOnService(new LoginTester(new SerClientFactory()));
            var check = new PreLoginCheck(sso);
            sso.SetPreLoginCheck(check);
            var config = new ConfigurationModel();
            config.AddSite().ServerAddress = "127.0.0.1";

            check.Run(config);

            Assert.Null(check.ComputerDomainName);
            Assert.False(check.IsSSOAvailable);
            Assert.False(check.IsMSAAvailable);
            Assert.False(sso.IsSSOAvailable);
            Assert.False((await sso.GetSingleSignOnInfo(config.CurrentSite, null, true)).IsSSOAvailable);

            config.AddSite().ServerAddress = "127.0.0.2";
            check.Run(config);
            Assert.True(check.IsMSAAvailable);
        }
    }
}
