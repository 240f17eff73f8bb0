/*
 * Immutable MVVM Light messenger message carrying a system configuration model and a flag saying
 * whether the stream must be reset, both fixed at construction.
 */
using Dranetia.Phoenix.Common.Model;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public class SystemConfigurationChangedMessage : MessageBase
    {
        public SystemConfigurationChangedMessage(SystemConfigurationModel configModel, bool requiresStreamReset)
        {
            SystemConfigurationModel = configModel;
            RequiresStreamReset = requiresStreamReset;
        }

        public SystemConfigurationModel SystemConfigurationModel { get; }
        public bool RequiresStreamReset { get; }
    }
}
