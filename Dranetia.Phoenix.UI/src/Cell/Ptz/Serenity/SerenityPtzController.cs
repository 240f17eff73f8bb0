/*
 * PTZ controller for Serenity sources. It passes the given components to the base controller and
 * fills the split-cell and drag slots with null components. It attaches one shared
 * SerenityException handler to the error conditions of seven components, so those failures become
 * cell notifications. Activation, deactivation and shutdown open or close the Serenity adapter's
 * sending channel before the base class does its own work, and rotation goes only to the pan-tilt,
 * joystick and center components.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Serenity.Exceptions;
using GalaSoft.MvvmLight.Messaging;


namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityPtzController : PtzControllerBase
    {
        private readonly PtzErrorCondition _serenityErrorCondition;
        
        public SerenityPtzController(Guid cellId,
                                     ISchedulerFactory schedulerFactory,
                                     IPtzAdapterProvider ptzAdapterProvider,
                                     IPanTiltComponent panTiltComponent,
                                     IFocusComponent focusComponent,
                                     IIrisComponent irisComponent,
                                     ILockComponent lockComponent,
                                     IJoystickComponent joystickComponent,
                                     IZoomComponent zoomComponent,
                                     ICenterComponent centerComponent,
                                     IPresetsAndPatternsComponent presetsAndPatternsComponent)
        : base(cellId,
               schedulerFactory,
               ptzAdapterProvider,
               panTiltComponent,
               focusComponent,
               irisComponent,
               lockComponent,
               joystickComponent,
               zoomComponent, 
               new NullSplitCellComponent(), 
               centerComponent,
               new NullDragComponent(),
               presetsAndPatternsComponent)
        {
            // The condition must exist before AddSerenityErrorCondition runs. The same instance is
            // shared by all seven components, so each of their Serenity failures is handled by
            // RespondToSerenityException.
            _serenityErrorCondition = PtzErrorCondition.Create<SerenityException>(RespondToSerenityException);
            AddSerenityErrorCondition();
        }

        /// <summary>
        /// The split-cell, drag and presets components are not given the condition. A component
        /// whose ErrorConditions returns a new list on each read, like the null components, keeps
        /// none of these additions.
        /// </summary>
        private void AddSerenityErrorCondition()
        {
            PanTilt.ErrorConditions.Add(_serenityErrorCondition);
            Focus.ErrorConditions.Add(_serenityErrorCondition);
            Iris.ErrorConditions.Add(_serenityErrorCondition);
            Lock.ErrorConditions.Add(_serenityErrorCondition);
            JoystickHandler.ErrorConditions.Add(_serenityErrorCondition);
            Zoom.ErrorConditions.Add(_serenityErrorCondition);
            CenterComponent.ErrorConditions.Add(_serenityErrorCondition);
        }

        /// <summary>
        /// Hides the base Initialize instead of overriding it, so it runs only when called on this
        /// type. The serPtzController argument is not used; the adapter comes from GetPtzAdapter
        /// rather than the cache lookup the components use.
        /// </summary>
        public async new Task<bool> Initialize(Dranetia.Serenity.Interfaces.ISerPtzController serPtzController)
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
            return await base.Initialize(ptzAdapter);
        }

        /// <summary>
        /// Relies on the provider returning a SerenityPtzAdapter, because the as-cast result is
        /// used without a null check. Because the method is async void, base.OnActivate runs only
        /// after the await completes, and the caller cannot await it or catch its exceptions.
        /// </summary>
        public override async void OnActivate()
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter() as SerenityPtzAdapter;
            ptzAdapter.StartSendingChannel();
            base.OnActivate();
        }

        /// <summary>
        /// Closes the channel first and then lets the base controller deactivate, with the same
        /// async void timing as OnActivate.
        /// </summary>
        public override async void OnDeactivate()
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter() as SerenityPtzAdapter;
            ptzAdapter.CloseSendingChannel();
            base.OnDeactivate();
        }

        /// <summary>
        /// The channel is closed before the base shutdown is awaited.
        /// </summary>
        public async override Task Shutdown()
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter() as SerenityPtzAdapter;
            ptzAdapter.CloseSendingChannel();
            await base.Shutdown();
        }

        /// <summary>
        /// Only these three components receive the rotation, and the base implementation is not
        /// called.
        /// </summary>
        public override void Rotate(DataTypes.Video.VideoRotation rotation)
        {
            PanTilt.Rotation = rotation;
            JoystickHandler.Rotation = rotation;
            CenterComponent.Rotation = rotation;
        }

        /// <summary>
        /// Non-Serenity exceptions and codes not listed below are ignored, and rethrow is not read.
        /// NotAuthorized and PtzLocked show the same message, but only PtzLocked also refreshes the
        /// local lock state.
        /// </summary>
        private void RespondToSerenityException(Exception exception, bool rethrow)
        {
            var serEx = exception as SerenityException;
            if(serEx == null) { return; }
            switch(serEx.Code)
            {
                case SerenityCode.NotAuthorized:
                    Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraLocked, CellId));
                    break;
                case SerenityCode.PtzLocked:
                    Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraLocked, CellId));
                    Lock.RefreshLocalLockState();
                    break;
                case SerenityCode.Connection:
                    Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraUnavailable, CellId));
                    break;
                case SerenityCode.RequireOverride:
                    Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzNeedOverride, CellId));
                    break;
                case SerenityCode.Unauthorized:
                    Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnauthorized, CellId));
                    break;
            }
        }
    }
}
