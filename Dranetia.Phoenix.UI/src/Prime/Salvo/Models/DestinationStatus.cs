/*
 * Lists the states a destination can be in, each with an explicit value from 0 for Unknown to 10
 * for Error.
 */
namespace Dranetia.Phoenix.UI.Prime.Salvo.Models
{
    public enum DestinationStatus
    {
        Unknown = 0,
        PendingAcceptance = 1,
        PendingDisplay = 2,
        ArrivedPendingAcceptance = 3,
		ArrivedPendingDisplay = 4,
        Accepted = 5,
        Displayed = 6,
        Denied = 7,
        Timeout = 8,
        Offline = 9,
        Error = 10

    }
}
