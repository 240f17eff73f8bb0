/*
 * Joystick component for sources without PTZ. It discards every joystick input and posts a
 * PTZ-unavailable notification to its cell through the default messenger instead.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Serenity;
using Dranetia.Phoenix.UI.Cell.Notification;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Limited
{
    public class LimitedJoystickComponent : SerenityJoystickComponent
    {
        private readonly Guid _cellId;

        public LimitedJoystickComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId)
            : base(ptzAdapterProvider, cellId)
        {
            _cellId = cellId;
        }

        /// <summary>
        /// Replaces the base handling completely: the axis values are ignored, and each call sends
        /// one notification.
        /// </summary>
        public override Task HandleJoystickData(int x, int y, int z, int u)
        {
            Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.MJPEGSource_PtzUnavailableMessage, _cellId));
            return Task.CompletedTask;
        }
    }
}
