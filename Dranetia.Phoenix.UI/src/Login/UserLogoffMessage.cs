/*
 * Announces a user logoff and flags whether the workspace should be saved.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login
{
public class UserLogoffMessage : MessageBase
{
    public bool RequestSaveWorkspace { get; set; }
}
}
