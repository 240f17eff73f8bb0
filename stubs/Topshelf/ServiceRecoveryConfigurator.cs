// Stand-in for Topshelf's service recovery configurator: the restart actions of an installed service.
namespace Topshelf
{
    public class ServiceRecoveryConfigurator
    {
        public ServiceRecoveryConfigurator RestartService(int delayInMinutes)
        {
            return this;
        }
    }
}
