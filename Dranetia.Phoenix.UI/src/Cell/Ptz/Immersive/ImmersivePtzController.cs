/*
 * Adapts the generic PTZ controller to the immersive view by hooking the PTZ components to one
 * shared error condition that shows a cell notification. It also forwards cell layout changes
 * raised by the immersive operations, and it saves and restores the view coordinates together with
 * the divider position and mode. Remote PTZ changes are routed to the joystick component, and
 * activation connects or disconnects the adapter obtained from the provider.
 */
using System;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Functional.Option;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class ImmersivePtzController : PtzControllerBase
    {
        /// <summary>
        /// One condition instance is shared by every component and reacts to ImmersivePtzException
        /// by calling RespondToException.
        /// </summary>
        public readonly PtzErrorCondition _immersiveErrorCondition;
        private readonly IImmersivePtzOperations _operations;

        public ImmersivePtzController(Guid cellId, ISchedulerFactory schedulerFactory, IPtzAdapterProvider ptzAdapterProvider, IPanTiltComponent panTiltComponent,
            IFocusComponent focusComponent, IIrisComponent irisComponent, ILockComponent lockComponent, IJoystickComponent joystickComponent,
            IZoomComponent zoomComponent, ISplitCellComponent splitCellComponent, ICenterComponent centerComponent, IDragComponent enhancedCenterComponent,
            IHaveTucsonController tucsonControllerSource, ImmersivePtzOperationsFactory operationsFactory, IPresetsAndPatternsComponent presetsAndPatternsComponent) : 
            base(cellId, schedulerFactory, ptzAdapterProvider, panTiltComponent, focusComponent, irisComponent, lockComponent, joystickComponent,
            zoomComponent, splitCellComponent, centerComponent, enhancedCenterComponent, presetsAndPatternsComponent)
        {
            _immersiveErrorCondition = PtzErrorCondition.Create<ImmersivePtzException>(RespondToException, false);

            _operations = operationsFactory.Get(tucsonControllerSource);
            // The handler is removed again in Shutdown, and that removal must stay paired with
            // this subscription.
            _operations.CellLayoutChanged += ImmersiveOps_OnCellLayoutChanged;

            AddImmersiveErrorCondition();
        }
        
        private void ImmersiveOps_OnCellLayoutChanged(object sender, CellLayoutChangedEventArgs e)
        {
            OnImmersiveCellLayoutChanged(e.Layout);
        }

        public override Task Shutdown()
        {
            _operations.CellLayoutChanged -= ImmersiveOps_OnCellLayoutChanged;

            return base.Shutdown();
        }

        public override void Rotate(VideoRotation rotate)
        {
            //not supported for immersive
        }

        /// <summary>
        /// Adds the same condition to the error lists of nine components, so an
        /// ImmersivePtzException from pan/tilt, focus, iris, lock, joystick, zoom, split cell,
        /// center or drag produces the same notification.
        /// </summary>
        private void AddImmersiveErrorCondition()
        {
            PanTilt.ErrorConditions.Add(_immersiveErrorCondition);
            Focus.ErrorConditions.Add(_immersiveErrorCondition);
            Iris.ErrorConditions.Add(_immersiveErrorCondition);
            Lock.ErrorConditions.Add(_immersiveErrorCondition);
            JoystickHandler.ErrorConditions.Add(_immersiveErrorCondition);
            Zoom.ErrorConditions.Add(_immersiveErrorCondition);
            SplitCell.ErrorConditions.Add(_immersiveErrorCondition);
            CenterComponent.ErrorConditions.Add(_immersiveErrorCondition);
            Drag.ErrorConditions.Add(_immersiveErrorCondition);
        }

        /// <summary>
        /// Ignores the exception details and the rethrow flag and only posts a failure notification
        /// for this cell's id through the default messenger.
        /// </summary>
        private void RespondToException(Exception exception, bool rethrow)
        {
            Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.IPTZFailed, CellId));
        }

        public override void RestorePtzState(ISerPtzState ptzState)
        {
            if (ptzState == null)
            {
                Log.Warn("Cannot restore state, ptzState is null.");
                return;
            }

            // ImmersiveCoordinate is absent when no coordinates were known; the view position is
            // then left as it is.
            var sc = ptzState.ImmersiveCoordinate;
            if (sc != null)
            {
                Log.Debug($"Restore coordinates: {sc.X}, {sc.Y}, {sc.Z}");
                _operations.RestoreState(sc.X, sc.Y, sc.Z);
            }
            // A position strictly between 0 and 1 with the dynamic flag set switches to
            // DynamicSplit without applying the stored position; anything else is applied as a
            // fixed position. For example, 0.4 with dynamic set gives DynamicSplit, 0.4 without it
            // sets 0.4, and 1.0 with dynamic set still sets 1.0.
            double pos = ptzState.ImmersiveDividerPos;
            bool isDynamic = ptzState.IsImmersiveDividerDynamic;
            if (pos > 0.0 && pos < 1.0 && isDynamic)
            {
                _operations.SetCellLayout(CellLayout.DynamicSplit);
            }
            else
            {
                _operations.SetDividerPosition(pos);
            }
        }

        /// <summary>
        /// Uses the last requested coordinates rather than a live query, and leaves
        /// ImmersiveCoordinate unset when none have been requested.
        /// </summary>
        public override ISerPtzState GetPtzState()
        {
            var coordinates = _operations.GetLastRequestedCoordinates();
            var ptzState = coordinates != null ? new SerPtzState(new SerCoordinate(coordinates.Item1, coordinates.Item2, coordinates.Item3)) : new SerPtzState();

            var divider = _operations.CurrentDividerValues;
            double pos = divider.PercentToCenterOfDivider;
            bool isDynamic = divider.IsPositionDynamic;
            ptzState.ImmersiveDividerPos = pos;
            ptzState.IsImmersiveDividerDynamic = isDynamic;
            return ptzState;
        }

        /// <summary>
        /// Unlike GetPtzState, asks the operations for the current absolute coordinates of the
        /// PTZ-able sub-view; the divider values are read before that await, and the state is
        /// returned without coordinates when none are available.
        /// </summary>
        public override async Task<ISerPtzState> GetPtzStateAsync()
        {
            var ptzState = new SerPtzState();
            var divider = _operations.CurrentDividerValues;
            double pos = divider.PercentToCenterOfDivider;
            bool isDynamic = divider.IsPositionDynamic;
            ptzState.ImmersiveDividerPos = pos;
            ptzState.IsImmersiveDividerDynamic = isDynamic;
            var optionalCoordinates = await _operations.GetAbsoluteCoordinates(SubCell.PtzableView);

            if (!optionalCoordinates.HasValue)
            {
                return ptzState;
            }

            var coordinates = optionalCoordinates.Value;
            ptzState.ImmersiveCoordinate = new SerCoordinate(coordinates.X, coordinates.Y, coordinates.Z);
            return ptzState;
        }

        public override async void OnActivate()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapter();
            // If either the adapter or the task returned by Connect is null, a completed task is
            // awaited instead.
            await (ptzAdapter?.Connect() ?? Task.CompletedTask);
        }

        public override async void OnDeactivate()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapter();
            // When the adapter raises Disconnected, the joystick component's handler stops its
            // send timer and clears its buffered input.
            await (ptzAdapter?.Disconnect() ?? Task.CompletedTask);
        }

        public async Task SetShowLinkedPtzIndicator(bool isEnabled, Color? color = null)
        {
            await _operations.SetShowLinkedPtzIndicator(isEnabled, color);
        }

        public override Task SetImmersivePositionIndicator(bool show)
        {
            return _operations.SetImmersivePositionIndicator(show);
        }

        public override Task<bool> SetImmersiveCellLayout(CellLayout layout)
        {
            return _operations.SetCellLayout(layout);
        }

        public override Task<Option<CellLayout>> GetImmersiveCellLayout()
        {
            return _operations.GetCellLayout();
        }

        /// <summary>
        /// Read from the operations on each access, so it reflects the current divider state.
        /// </summary>
        public override bool IsImmersiveDividerDynamic => _operations.CurrentDividerValues.IsPositionDynamic;

        /// <summary>
        /// Crop width and height are not used. The call is passed on only when at least one axis
        /// has a value, and the joystick component fills any missing axis from its last received
        /// input.
        /// </summary>
        public override void HandlePtzChanges(int? x, int? y, int? z, double? cropWidth, double? cropHeight)
        {
            if (x.HasValue || y.HasValue || z.HasValue)
            {
                (JoystickHandler as ImmersiveJoystickComponent).HandleRemotePtzChangesAsync(x, y, z);
            }
        }
    }
}
