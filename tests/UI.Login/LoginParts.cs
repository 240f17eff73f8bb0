using System;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Util;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The login's collaborators as ServicesModule registers them, over the stand-in's system; the window manager,
    /// dispatcher, dialog and maintenance parts (WPF) stay out.
    /// </summary>
    public sealed class LoginParts
    {
        /// <summary>
        /// Property initializers run before this body, so ClientFactory and TucsonConfig are
        /// already set here. Each part takes the one built before it.
        /// </summary>
        public LoginParts()
        {
            Repository = new SerRepository(new SerenityConnectionStore(ClientFactory));
            SecurityManager = new SecurityManager(Repository);
            DecoderFactory = new DecoderFactory(TucsonConfig);
            // It uses the same client factory, so the sign-on test goes through the same clients
            // as the repository.
            SingleSignOn = new SingleSignOnService(new LoginTester(ClientFactory));
        }

        public SerClientFactory ClientFactory { get; } = new SerClientFactory();

        public SerRepository Repository { get; }

        public SecurityManager SecurityManager { get; }

        public TucsonConfig TucsonConfig { get; } = new TucsonConfig(new TimestampProvider());

        public DecoderFactory DecoderFactory { get; }

        public SingleSignOnService SingleSignOn { get; }

        /// <summary>
        /// Adds the stand-in's system (127.0.0.1:443) to a configuration as the login window's current site.
        /// </summary>
        public static SystemConfigurationModel AddStandInSite(ConfigurationModel configuration)
        {
            // The first site added to a configuration becomes its current site.
            var site = configuration.AddSite();
            site.ServerAddress = "127.0.0.1";
            site.ServerPort = 443;
            // The in-memory system is reached over SSL on port 443.
            site.ServerUseSSL = true;
            return site;
        }

        public LoginManager NewLoginManager()
        {
            // A null and a lazy that returns null take the place of the WPF parts that this class
            // leaves out.
            return new LoginManager(new Orchestrator(DecoderFactory), SecurityManager, new WorkstationDataRepository(),
                new NtpHelper(new RegistryUtils()), null, new Lazy<IGlobalWindowManager>(() => null), new SchedulerFactory(), null);
        }

        public UserLoginService NewUserLoginService(ILoginManager loginManager)
        {
            // The service shares this instance's repository, security manager and client factory.
            // Connections it makes therefore show in Repository.ConnectionStore.
            return new UserLoginService(Repository, loginManager, SecurityManager, null, new Messenger(), DecoderFactory,
                null, new Lazy<IGlobalWindowManager>(() => null), null, ClientFactory, SingleSignOn, null);
        }
    }
}
