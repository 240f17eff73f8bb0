/*
 * Adapts a Serenity PTZ controller and a preset provider to the IPtzAdapter interface, forwarding
 * most calls and turning click points, zoom boxes and lock requests into controller calls. Both
 * PTZ overloads build a PatchObject and hand it to SendPtzCommand, which either queues it on an
 * unbounded channel drained by a background loop or sends it straight to the controller. The
 * channel exists only after UseChannelToSendPtzCommands(true) is followed by StartSendingChannel,
 * and CloseSendingChannel completes it so the loop can clear the channel fields. Forbidden errors
 * whose resource refers to a DataSource are republished as PtzErrorMessage on the default
 * messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Units;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Interfaces.Units;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Messages;
using Dranetia.Serenity.Resources;
using System;
using System.Collections.Generic;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityPtzAdapter : IPtzAdapter
    {
        /// <summary>
        /// Replaceable through UpdatePtzController; every forwarding member reads this field at
        /// call time, so a swap takes effect on the next call.
        /// </summary>
        ISerPtzController _serenityPtzController;
        /// <summary>
        /// Replaceable through UpdatePtzController, which keeps the existing provider when given
        /// null.
        /// </summary>
        IPresetProvider _presetProvider;

        /// <summary>
        /// Holds the nullable velocity, offset, focus and iris values of one request, so they can
        /// be queued and later unpacked in the same argument order for the controller's PTZ call.
        /// </summary>
        internal class PatchObject
        {
            public int? vx { get; set; }
            public int? vy { get; set; }
            public int? vz { get; set; }
            public int? x { get; set; }
            public int? y { get; set; }
            public int? z { get; set; }
            public int? focus { get; set; }
            public int? vfocus { get; set; }
            public int? iris { get; set; }
            public int? viris { get; set; }

            /// <summary>
            /// Null members show as empty text after their label, because concatenating a null int?
            /// adds an empty string.
            /// </summary>
            public override string ToString()
            {
                return "vx: " + vx + ", vy: " + vy + ", vz: " + vz + ", x: " +
                     x + ", x: " + x + ", y: " + y + ", z: " + z +
                     ", focus: " + focus + ", vfocus: " + vfocus +
                     ", iris: " + iris + ", viris: " + viris;
            }
        }

        /// <summary>
        /// These three fields are set together by StartSendingChannel and cleared together when the
        /// drain loop ends; a non-null writer is what routes SendPtzCommand through the channel.
        /// </summary>
        private Channel<PatchObject> _sendChannel;
        private ChannelReader<PatchObject> _channelReader;
        private ChannelWriter<PatchObject> _channelWriter;
        /// <summary>
        /// Read only by StartSendingChannel, so changing it has no effect on a channel that is
        /// already running.
        /// </summary>
        private bool _useChannelToSendPtzCommands = false;
        public SerenityPtzAdapter(ISerPtzController serenityPtzController, IPresetProvider presetProvider)
        {
            _serenityPtzController = serenityPtzController;
            _presetProvider = presetProvider;
        }

        public ILimits Limits => _serenityPtzController.Limits;

        /// <summary>
        /// Converts the controller's range to a Limit with double bounds; any value that is not an
        /// ISerLimit, including null, gives null.
        /// </summary>
        public ILimit PresetIndexRange => _serenityPtzController.PresetIndexRange is ISerLimit range ? new Limit(range.Min<double>(), range.Max<double>()) : (ILimit)null;

        public int? Z => _serenityPtzController.z;

        public bool IsClickToCenterAvailable => _serenityPtzController.IsClickToCenterAvailable;

        public bool IsRefreshPresetsAndPatternsAvailable => _serenityPtzController.IsRefreshPresetsAndPatternsAvailable;

        public void UseChannelToSendPtzCommands(bool useChannel)
        {
            _useChannelToSendPtzCommands = useChannel;
        }

        public bool IsZoomToBoxAvailable => _serenityPtzController.IsZoomToBoxAvailable;
        public bool CanLock => _serenityPtzController.CanLock;

        /// <summary>
        /// Only SerenityException is caught here, and only from a direct send, including the
        /// fallback after a closed channel; commands that were queued have their errors handled by
        /// the drain loop instead.
        /// </summary>
        public async Task PTZ(int? vx, int? vy, int? vz, int? xOffset, int? yOffset, int? zOffset)
        {
            try
            {
                var patch = new PatchObject
                {
                    vx = vx,
                    vy = vy,
                    vz = vz,
                    x = xOffset,
                    y = yOffset,
                    z = zOffset
                };

                await SendPtzCommand(patch);
            }
            catch (SerenityException ex)
            {
                SendPtzErrorIfNeeded(ex);
            }
        }

        /// <summary>
        /// Unlike the first overload, this one does not catch SerenityException, so controller
        /// errors from a direct send reach the caller.
        /// </summary>
        public async Task PTZ(int? vx, int? vy, int? vz, int? xOffset, int? yOffset, int? zOffset,
            int? focusAbsolute, int? focusVelocity, int? irisAbsolute, int? irisVelocity)
        {
            var patch = new PatchObject
            {
                vx = vx,
                vy = vy,
                vz = vz,
                x = xOffset,
                y = yOffset,
                z = zOffset,
                focus = focusAbsolute,
                vfocus = focusVelocity,
                iris = irisAbsolute,
                viris = irisVelocity
            };

            await SendPtzCommand(patch);
        }

        /// <summary>
        /// Passes rotation 0, so the point is only scaled and has its Y axis inverted.
        /// </summary>
        public Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.Everywhere, Action displayIndicatorAction = null)
        {
            return Center(pointPercents, 0, mode, displayIndicatorAction);
        }

        /// <summary>
        /// Converts the 0..1 point to the controller's -100..100 space while undoing the video
        /// rotation, then asks the controller to center on it with a fixed third argument of 100.
        /// </summary>
        public async Task Center(Point pointPercents, int rotation, CenterOnPointMode mode = CenterOnPointMode.Everywhere, Action displayIndicatorAction = null)
        {
            Point centerOnPoint = GetCenterOnPoint(pointPercents, rotation);

            try
            {
                await _serenityPtzController.ClickToCenter((int)centerOnPoint.X, (int)centerOnPoint.Y, 100);
            }
            catch (SerenityException ex)
            {
                SendPtzErrorIfNeeded(ex);
            }
        }

        public Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation)
        {
            // The box center is expressed as a fraction of the canvas and then mapped the same way
            // as a click-to-center point.
            Point zoomBoxCenterInPercents = zoomData.CanvasSize.GetPointInPercentages(zoomData.Box.GetCenter());
            Point centerOnPoint = GetCenterOnPoint(zoomBoxCenterInPercents, videoRotation);

            // Zoom is the canvas-to-box size ratio as a percentage, and the smaller axis ratio is
            // used so the whole box fits. Example: an 800x600 canvas with a 200x100 box gives 400
            // and 600, so zoom is 400.
            double zoomFactorWidth = zoomData.CanvasSize.Width / zoomData.Box.Width * 100;
            double zoomFactorHeight = zoomData.CanvasSize.Height / zoomData.Box.Height * 100;

            int zoom = (int)Math.Floor(Math.Min(zoomFactorWidth, zoomFactorHeight));

            return _serenityPtzController.ZoomToBox((int)centerOnPoint.X, (int)centerOnPoint.Y, zoom);
        }

        public Task ZoomAbsolute(int z)
        {
            return _serenityPtzController.ZoomAbsolute(z);
        }

        public Task Iris(int? irisAbsolute, int? irisVelocity)
        {
            return _serenityPtzController.Iris(irisAbsolute, irisVelocity);
        }

        public Task Focus(int? focusAbsolute, int? focusVelocity)
        {
            return _serenityPtzController.Focus(focusAbsolute, focusVelocity);
        }

        public async Task<ISet<IPreset>> GetPtzPresetsAsync()
        {
            return await _presetProvider?.GetPtzPresetsAsync();
        }

        public async Task<bool> HasAddDigitalPresetPermission() => await _presetProvider.HasAddDigitalPresetPermission();

        public async Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null) =>
            await _presetProvider.AddDigitalPreset(name, x, y, z, description);

        public async Task<bool> HasAddPresetPermission() => await _presetProvider.HasAddPresetPermission();

        public async Task<bool> AddPreset(int index) => await _presetProvider.AddPreset(index);

        public Task<bool> HasTriggerPresetPermission() => _presetProvider.HasTriggerPresetPermission();

        public Task TriggerPreset(int index) => _presetProvider.TriggerPreset(index);

        public async Task<ISet<IPreset>> GetPtzPatternsAsync()
        {
            // A null pattern collection from the controller is passed on as null rather than as an
            // empty set.
            var ptzPatterns = await _serenityPtzController.GetPtzPatternsAsync();
            return ptzPatterns?.AsSet();
        }

        public async Task<bool> HaltPatterns()
        {
            var ptzPatterns = await _serenityPtzController.GetPtzPatternsAsync();
            // Returns false without halting anything when the controller has no pattern
            // collection; otherwise returns the collection's own halt result.
            return ptzPatterns != null && (await ptzPatterns.HaltPatterns());
        }

        public Task RefreshPresetsAndPatterns()
        {
            return _serenityPtzController.RefreshPresetsAndPatterns();
        }

        /// <summary>
        /// Connect and Disconnect complete at once; the adapter opens no connection of its own.
        /// </summary>
        public Task Connect()
        {
            return Task.CompletedTask;
        }

        public Task Disconnect()
        {
            return Task.CompletedTask;
        }

        public Task Lock(TimeSpan? expireTime)
        {
            // A null expireTime gives a null duration; the uint cast truncates fractional seconds,
            // so 90.7 s becomes 90.
            var lockState = new SerPtzLockState((uint?)expireTime?.TotalSeconds, true);
            return _serenityPtzController.SetPtzLock(lockState);
        }

        public Task Unlock()
        {
            // Unlock sends the same kind of lock record, with no duration and the flag set to
            // false.
            var lockState = new SerPtzLockState(null, false);
            return _serenityPtzController.SetPtzLock(lockState);
        }

        public void UpdatePtzController(ISerPtzController serPtzController, SerenityPresetProvider presetProvider)
        {
            // Keeps the current controller when Equals reports the new one as equal, and otherwise
            // takes the new one.
            _serenityPtzController = _serenityPtzController.Equals(serPtzController) ? _serenityPtzController : serPtzController;
            _presetProvider = presetProvider ?? _presetProvider;
        }

        public async Task<ILockState> GetLockState()
        {
            // The two fetches run one after the other, and the result is a snapshot that is not
            // refreshed afterwards.
            var serLockState = await _serenityPtzController.GetPtzLock();
            var currentUser = await _serenityPtzController.GetPtzUser();
            return new SerenityLockState(currentUser, serLockState);
        }

        /// <summary>
        /// Forwards only 403 responses whose error resource is a resource reference to a
        /// DataSource, sending the referenced id as the id of the locking cell; this method does
        /// nothing with any other error.
        /// </summary>
        private void SendPtzErrorIfNeeded(SerenityException ex)
        {
            if (ex.HttpCode != System.Net.HttpStatusCode.Forbidden)
            {
                return;
            }

            ISerError serError = ex.SerenityError;
            // The null-conditional chain sends a missing error or missing resource into this early
            // return.
            if (serError?.Resource?.Type != "Resource.ResourceRef")
            {
                return;
            }

            // The cast relies on the type string checked just above.
            var serResourceRef = (SerResourceResourceRef)serError.Resource;

            if (serResourceRef.Value.Type.Equals("DataSource"))
            {
                string lockingCellId = serResourceRef.Value.Id;
                Messenger.Default.Send(new PtzErrorMessage(serError.Code, serError.Message, lockingCellId));
            }
        }

        /// <summary>
        /// Rotate the center-on-point
        /// 
        /// The user clicks the point on the video in the rotated space, so we can't just send it to serenity
        /// Serenity expects the point on the video image when it's native (not the user's rotated point on the video)
        /// Therefore, we have to reverse the rotate the user's point to find the equivalent location on the native image
        /// </summary>
        private Point GetCenterOnPoint(Point pointInNativeCoordinates, int rotation)
        {
            // Center-on-point is scaled from -100 to 100 while Point is 0.0 to 1.0, so it's converted here
            var centerOnPoint = new
            {
                X = Convert.ToInt32(((pointInNativeCoordinates.X * 2) - 1) * 100),
                Y = Convert.ToInt32(((pointInNativeCoordinates.Y * 2) - 1) * 100)
            };

            // Rotation values not defined in VideoRotation fall back to Rotate0. Example: a click
            // at (0.75, 0.5) scales to (50, 0); at 90 degrees it becomes (0, -50), and the final Y
            // inversion sends (0, 50).
            var angle = Enum.IsDefined(typeof(VideoRotation), rotation) ? rotation : (int)VideoRotation.Rotate0;
            var videoRotation = (VideoRotation)angle;
            switch (videoRotation)
            {
                case VideoRotation.Rotate90:
                    {
                        var temp = centerOnPoint.X;
                        centerOnPoint = new { X = centerOnPoint.Y, Y = temp * -1 };
                        goto case VideoRotation.Rotate0;
                    }
                // Rotate180 negates both axes, so (50, 20) becomes (-50, -20).
                case VideoRotation.Rotate180:
                    centerOnPoint = new { X = centerOnPoint.X * -1, Y = centerOnPoint.Y * -1 };
                    goto case VideoRotation.Rotate0;
                case VideoRotation.Rotate270:
                    {
                        var temp = centerOnPoint.X;
                        centerOnPoint = new { X = centerOnPoint.Y * -1, Y = temp };
                        goto case VideoRotation.Rotate0;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(rotation), rotation, null);
                case VideoRotation.Rotate0:
                    // Serenity gets the inverted Y-Axis, so inverted here
                    return new Point(centerOnPoint.X, centerOnPoint.Y * -1);
            }
        }

        /// <summary>
        /// Does nothing unless UseChannelToSendPtzCommands(true) was called first. The drain loop
        /// runs on the thread pool and is not awaited, so its failures never reach this caller.
        /// </summary>
        public void StartSendingChannel()
        {
            if (_useChannelToSendPtzCommands)
            {
                _sendChannel = Channel.CreateUnbounded<PatchObject>();
                _channelReader = _sendChannel.Reader;
                _channelWriter = _sendChannel.Writer;
                Task.Run(SendPtzRequests);
            }
        }

        /// <summary>
        /// Completing the writer lets the drain loop finish the items already queued and then exit;
        /// TryComplete returns false instead of throwing when the writer is already completed.
        /// </summary>
        public void CloseSendingChannel()
        {
            if (_sendChannel != null)
            {
                _channelWriter.TryComplete();
            }
        }

        /// <summary>
        /// Sends queued patches one at a time and awaits each controller call before reading the
        /// next, so commands reach the controller in the order they were written. SerenityException
        /// is handled per patch, so one failed command does not stop the loop.
        /// </summary>
        private async Task SendPtzRequests()
        {
            while (await _channelReader.WaitToReadAsync())
            {
                while (_channelReader.TryRead(out PatchObject patch))
                {
                    try
                    {
                        await _serenityPtzController.PTZ(patch.vx, patch.vy, patch.vz, patch.x, patch.y, patch.z,
                            patch.focus, patch.vfocus, patch.iris, patch.viris);
                    }
                    catch (SerenityException ex)
                    {
                        SendPtzErrorIfNeeded(ex);
                    }
                }
            }

            // Once these fields are cleared, SendPtzCommand falls back to direct sends.
            _sendChannel = null;
            _channelReader = null;
            _channelWriter = null;
        }

        /// <summary>
        /// The route is chosen on each call by whether a writer currently exists, not by the enable
        /// flag.
        /// </summary>
        private async ValueTask SendPtzCommand(PatchObject patch)
        {
            if (_channelWriter != null)
            {
                await SendChannelUsingChannel(patch);
            }
            else
            {
                await SendPtzCommandDirectly(patch);
            }
        }

        private async ValueTask SendChannelUsingChannel(PatchObject patch)
        {
            try
            {
                // On an unbounded channel this write never waits for space; it fails with
                // ChannelClosedException once the writer has been completed.
                await _channelWriter.WriteAsync(patch);
            }
            catch (ChannelClosedException ex)
            {
                // A write made after CloseSendingChannel but before the fields are cleared is
                // logged and then sent directly, so the command still reaches the controller.
                Log.DebugException(ex);
                await SendPtzCommandDirectly(patch);
            }
        }

        private async ValueTask SendPtzCommandDirectly(PatchObject patch)
        {
            await _serenityPtzController.PTZ(patch.vx, patch.vy, patch.vz, patch.x, patch.y, patch.z, patch.focus,
                    patch.vfocus, patch.iris, patch.viris);
        }
    }
}
