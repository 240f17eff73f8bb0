using Dranetia.Phoenix.Common.Infrastructure;
using Unity;
using Unity.Lifetime;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Tucson
{
    /// <summary>
    /// Registers the video engine's shared parts; the stand-in engine registers the same inside the main client and
    /// outside it (inPhoenixMode false).
    /// </summary>
    public class TucsonModule : IModule
    {
        /// <summary>
        /// The main client's registration (Bootstrapper.RegisterModule).
        /// </summary>
        public TucsonModule() : this(true)
        {
        }

        public TucsonModule(bool inPhoenixMode)
        {
        }

        public void RegisterTypes(IUnityContainer container)
        {
            container.RegisterType<ITimestampProvider, TimestampProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITucsonConfig, TucsonConfig>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMonitorConfigRepository, MonitorConfigRepository>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAudioPlayer, AudioPlayer>();
            container.RegisterType<IDecoderFactory, DecoderFactory>(new ContainerControlledLifetimeManager());
        }
    }
}
