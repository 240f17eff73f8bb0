/*
 * Startup stages: Unspecified is -1 and the rest are numbered from 0 in declared order.
 */
namespace Dranetia.Phoenix.UI.Startup
{
    public enum StartupStages
    {
        Unspecified = -1,
        LoadingApplication,
        ConnectingToDecoders,
        SynchronizingSystemTime,
        LoadingSharedConfiguration
    }
}
