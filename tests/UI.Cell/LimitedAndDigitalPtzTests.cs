using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Cell.Ptz.Limited;
using Dranetia.Serenity.Interfaces;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// Limited and digital PTZ from a cell: a cell that shows a camera's MJPEG stream only tells the user that PTZ is
    /// unavailable, and digital PTZ failures are shown and taken back as cell notices.
    /// </summary>
    public class LimitedAndDigitalPtzTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own cell id and message
        /// list.
        /// </summary>
        private readonly Guid _cellId = Guid.NewGuid();
        private readonly List<object> _messages = new List<object>();

        public LimitedAndDigitalPtzTests()
        {
            // Other tests share the messenger, so only this cell's notices are kept.
            Messenger.Default.Register<DisplayCellNotificationMessage>(this, m => { if (m.CellId == _cellId) _messages.Add(m); });
            Messenger.Default.Register<RemoveCellNotificationMessage>(this, m => { if (m.CellId == _cellId) _messages.Add(m); });
        }

        public void Dispose()
        {
            // Unregistering stops later tests' messages from reaching this instance's list.
            Messenger.Default.Unregister(this);
        }

        [Fact]
        public async Task JoystickOnAnMjpegCellOnlyTellsThatPtzIsUnavailable()
        {
            var camera = Substitute.For<IPtzAdapterProvider>();
            var joystick = new LimitedJoystickComponent(camera, _cellId);

            // Whatever the joystick values, nothing reaches the camera.
            await joystick.HandleJoystickData(500, -200, 0, 0);

            var notice = Assert.IsType<DisplayCellNotificationMessage>(Assert.Single(_messages));
            Assert.Equal(_cellId, notice.CellId);
            Assert.Equal(PhoenixStrings.MJPEGSource_PtzUnavailableMessage, notice.NotificationText);
            // Not even an adapter was requested from the provider.
            Assert.Empty(camera.ReceivedCalls());
        }

        [Fact]
        public void ADigitalPtzFailureIsShownOnceAndTakenBackOnce()
        {
            var notices = new DigitalZoomNotificationManager(new SecurityManager(null));
            string failure = PhoenixStrings.DigitalPtzCommandFailed;

            // Taking back a notice that was never shown sends nothing.
            notices.DismissNotification(failure, _cellId);
            Assert.Empty(_messages);

            notices.SendNotification(failure, _cellId);
            notices.DismissNotification(failure, _cellId);
            // The second dismissal sends nothing, because the notice was already taken back.
            notices.DismissNotification(failure, _cellId);

            Assert.Collection(_messages,
                shown => Assert.Equal(_cellId, Assert.IsType<DisplayCellNotificationMessage>(shown).CellId),
                removed => Assert.Equal(_cellId, Assert.IsType<RemoveCellNotificationMessage>(removed).CellId));
        }

        [Fact]
        public async Task ADigitalZoomToHalfWayStartsFromTheFullFrame()
        {
            var viewPort = new ZoomMapViewModel { VideoResolution = new Size(1920, 1080) };
            // ImmediateScheduler runs scheduled work inline, so the zoom is applied once
            // ZoomToPercent completes.
            var zoom = new DigitalZoomComponent(new DigitalPtzContext(null, viewPort), ImmediateScheduler.Instance, _cellId,
                new DigitalZoomNotificationManager(new SecurityManager(null)));

            await zoom.ZoomToPercent(50);

            Assert.Equal(50, zoom.CurrentZoomPercentage);
            // Halfway from the full frame of this 1920x1080 viewport gives a zoom level of 4.75.
            Assert.Equal(4.75, viewPort.ZoomLevel);
        }
    }
}
