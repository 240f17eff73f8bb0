/*
 * MVVM Light message carrying no data; receiving it is itself the signal.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login.Messages
{
    public class MonitorRefreshMessage : MessageBase
    {
        #region Constructor
        public MonitorRefreshMessage()
        {
        }
        #endregion
    }
}
