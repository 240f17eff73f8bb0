/*
 * Gathers environment facts before login: the computer's domain, the Windows user name, whether
 * single sign-on can work and whether multi-system access applies. Run must be called to fill
 * them. Each result lands in an observable property, so bound views update. The domain lookup runs
 * first because the SSO check depends on ComputerDomainName already being set.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Services.SSO;

namespace Dranetia.Phoenix.UI.Login.PreLoginChecks
{
    public class PreLoginCheck : SeObservableObject
    {
        #region FIELDS, PROPERTIES

        private readonly ISingleSignOnService _singleSignOnService;

        private string _computerDomainName;

        private string _windowsUserName;

        private bool _isSsoAvailable;

        private bool _isMsaAvailable;

        #endregion FIELDS, PROPERTIES

        #region CONSTRUCTOR

        public PreLoginCheck(ISingleSignOnService singleSignOnService)
        {
            _singleSignOnService = singleSignOnService;
        }

        #endregion CONSTRUCTOR

        #region METHODS

        /// <summary>
        /// appConfiguration and its Sites must be non-null, since Sites.Count is read directly for
        /// the multi-system flag.
        /// </summary>
        public void Run(ConfigurationModel appConfiguration)
        {
            UpdateDomainInfo();
            WindowsUserName = Environment.UserName;
            UpdateSSOInfo(appConfiguration.Sites);
            // Multi-system access is offered only with more than one configured site; for example,
            // two sites give true and one site gives false.
            IsMSAAvailable = appConfiguration.Sites.Count > 1;
        }

        private void UpdateSSOInfo(IList<SystemConfigurationModel> systems)
        {
            /*
             * SSO requires a) Windows/domain user be logged in and b) a Windows auth token is retrievable.
             */
            var isSsoAvailable = false;

            // Without a domain name or a system list, SSO stays false and no tickets are
            // requested.
            if (ComputerDomainName.HasValue() && systems != null)
            {
                /*
                 * Requesting many SSO tickets takes time. If the user as a huge number of systems, just assume
                 * SSO is possible.
                 */
                if (systems.Count > 20)
                {
                    isSsoAvailable = true;
                }
                else
                {
                    // Any stops at the first system that returns a non-empty ticket, so with 20 or
                    // fewer systems the cost depends on how early one succeeds.
                    isSsoAvailable = systems.Any(sc => _singleSignOnService.GetSSOTicket(sc.ServerAddress).HasValue());
                }
            }

            IsSSOAvailable = isSsoAvailable;
        }

        private void UpdateDomainInfo()
        {
            try
            {
                // A computer that is not joined to a domain is an expected case and is not logged,
                // while other failures are logged at debug level. Both cases clear the name, which
                // turns SSO off.
                var domain = Domain.GetComputerDomain();
                ComputerDomainName = domain.Name;
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                ComputerDomainName = null;
            }
            catch (Exception e)
            {
                ComputerDomainName = null;
                Log.DebugException(e);
            }
        }

        #endregion METHODS

        #region PROPERTIES

        public string ComputerDomainName
        {
            get => _computerDomainName;
            set => Set(ref _computerDomainName, value);
        }

        public string WindowsUserName
        {
            get => _windowsUserName;
            set => Set(ref _windowsUserName, value);
        }

        public bool IsSSOAvailable
        {
            get => _isSsoAvailable;
            set => Set(ref _isSsoAvailable, value);
        }

        public bool IsMSAAvailable
        {
            get => _isMsaAvailable;
            set => Set(ref _isMsaAvailable, value);
        }

        #endregion PROPERTIES
    }
}
