/*
 * Carries a logoff request, with flags for forcing the logoff and for asking to save the
 * workspace.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login
{
internal class RequestUserLogoffMessage : MessageBase
{
    public bool ForceLogoff;

    public bool RequestSaveWorkspace { get; set; }

    public RequestUserLogoffMessage(bool forceLogoff = false)
    {
        ForceLogoff = forceLogoff;
    }
}
}
