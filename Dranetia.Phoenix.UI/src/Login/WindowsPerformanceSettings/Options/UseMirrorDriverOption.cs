/*
 * Reads and writes the mirror driver flag through the maintenance service, with enabled as the
 * optimal value. Service failures are logged as warnings and never escape the property.
 */
using Communication.Services;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Communication.Client;
using System;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class UseMirrorDriverOption : PerformanceOption<bool>
    {
        private const bool OPTIMAL_USE_MIRROR_DRIVER_OPTION = true;
        private readonly IServiceClientFactory<IMaintenanceService> _maintenanceServiceFactory;

        public UseMirrorDriverOption(IServiceClientFactory<IMaintenanceService> maintenanceServiceFactory)
        {
            _maintenanceServiceFactory = maintenanceServiceFactory;
        }

        public override bool CurrentValue
        {
            get
            {
                try
                {
                    return _maintenanceServiceFactory.Run(s => s.UseMirrorDriver);
                }
                catch (Exception e)
                {
                    Log.Warn("Couldn't check mirror driver status. Ensure the Ops Center service is running. Ignore if TightVNC is not installed.");
                    Log.WarnException(e);
                    // Falling back to the optimal value makes an unreachable service count as
                    // optimal, so this option neither holds back the settings manager's overall
                    // check nor triggers a write.
                    return OptimalValue;
                }
            }

            set
            {
                try
                {
                    // A failed write is only logged, so SetOptimalValue returns normally; the next
                    // read shows whether the value actually changed.
                    _maintenanceServiceFactory.Run(s => s.UseMirrorDriver = value);
                }
                catch (Exception e)
                {
                    Log.Warn("Couldn't set mirror driver value. Ensure the Ops Center service is running. Ignore if TightVNC is not installed.");
                    Log.WarnException(e);
                }
            }
        }

        public override bool OptimalValue => OPTIMAL_USE_MIRROR_DRIVER_OPTION;
    }
}
