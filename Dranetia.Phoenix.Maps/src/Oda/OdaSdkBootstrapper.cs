/*
 * Starts the ODA SDK in the required order. Creating SystemServices activates the SDK, then the
 * runtime and the graphics system are initialized with those services, and only then is the
 * OdaService built with its host services.
 */
using Teigha.Core;
using Teigha.TD;

namespace Dranetia.Phoenix.Maps.Oda
{
    public class OdaSdkBootstrapper
    {
        public OdaService OdaService { get; }
        private readonly SystemServices _sysServices;

        public OdaSdkBootstrapper()
        {
            _sysServices = new SystemServices();
            DranetiaExHostAppServices hostAppServices = new DranetiaExHostAppServices();
            
            TD_Db.odInitialize(_sysServices);
            Globals.odgsInitialize();
            
            OdaService = new OdaService(hostAppServices);
        }
    }

    internal class SystemServices : RxSystemServicesImpl
    {
        private const string USER_INFO = "ODA_USER_INFO_PLACEHOLDER";
        private const string USER_SIGNATURE = "ODA_USER_SIGNATURE_PLACEHOLDER";

        public SystemServices()
        {
            Globals.odActivate(USER_INFO, USER_SIGNATURE);
        }
    }
}
