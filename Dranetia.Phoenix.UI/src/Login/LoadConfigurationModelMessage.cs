/*
 * Wraps a LoadConfigurationModel in an MVVM Light message so it can travel through the messenger.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login
{
public class LoadConfigurationModelMessage : MessageBase
{
    public LoadConfigurationModel Model { get; private set; }

    public LoadConfigurationModelMessage(LoadConfigurationModel model)
    {
        Model = model;
    }
}
}
