/*
 * Message carrying the QuickLaunchGroupModel whose IsSelected value has just changed.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class QuickLaunchButtonChangedMessage : MessageBase
    {
        public QuickLaunchGroupModel QuickLaunchGroup { get; set; }
    }
}
