/*
 * Pan-tilt component for sources without PTZ. Every movement and Stop posts the same
 * PTZ-unavailable notification for its cell through the default messenger and completes at once.
 * Rotation is only stored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Limited
{
    public class LimitedPanTiltComponent : IPanTiltComponent
    {
        private readonly Guid _cellId;

        public LimitedPanTiltComponent(Guid cellId)
        {
            _cellId = cellId;
            // The list is created once here, so conditions added later, such as by a controller,
            // are kept, unlike the new list the null components return on each read.
            ErrorConditions = new List<PtzErrorCondition>();
        }

        public event EventHandler CommandExecuted { add { } remove { } } // Not an issue since this
        // class will never actually execute receive commands, but given that we implement an interface now,
        // we need to implement this.

        public IList<PtzErrorCondition> ErrorConditions { get; }
        public VideoRotation Rotation { get; set; }

        public Task PanLeft()
        {
            return LimitedTaskResult();
        }

        public Task PanRight()
        {
            return LimitedTaskResult();
        }

        public Task TiltDown()
        {
            return LimitedTaskResult();
        }

        public Task TiltUp()
        {
            return LimitedTaskResult();
        }

        public Task Stop()
        {
            return LimitedTaskResult();
        }

        /// <summary>
        /// Runs synchronously: each call sends its message before returning the completed task.
        /// </summary>
        private Task LimitedTaskResult()        
        {
            Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.MJPEGSource_PtzUnavailableMessage, _cellId));
            return Task.CompletedTask;
        }
    }
}
