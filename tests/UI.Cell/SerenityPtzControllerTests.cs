using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Cell.Ptz.Serenity;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Messages;
using Dranetia.Serenity.Resources;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// PTZ from a cell: the Serenity PTZ controller built the way a cell's PTZ helper builds it, driving a PTZ
    /// camera of the in-memory system. The camera's controller is taken straight from the stand-in, because its data
    /// source type (which carries WPF images) does not load under Mono.
    /// </summary>
    public class SerenityPtzControllerTests
    {
        private readonly SerSystemData _system = new SerSystemData { Id = "sys-ptz", Name = "Ptz" };
        private readonly SerDataSource _camera;

        public SerenityPtzControllerTests()
        {
            // Zoom runs from 100 to 1000. Pan, tilt and zoom speeds run from -100 to 100.
            _camera = new SerDataSource
            {
                ID = "cam-ptz",
                Name = "Dome",
                IsPTZ = true,
                PtzLimits = new SerPtzLimits
                {
                    Z = new SerLimit { Minimum = 100, Maximum = 1000 },
                    VX = new SerLimit { Minimum = -100, Maximum = 100 },
                    VY = new SerLimit { Minimum = -100, Maximum = 100 },
                    VZ = new SerLimit { Minimum = -100, Maximum = 100 }
                },
                Presets = new SerPtzPresets { HasAddPresetPermission = true, HasTriggerPresetPermission = true }
            };
            // One preset exists at index 1 before any test adds more.
            _camera.Presets.Items.Add(new SerPtzPreset { Index = 1, Name = "Gate" });
            _system.DataSources.Add(_camera);
            // Two users, so one can lock the camera against the other.
            _system.Users.Add(new SerUser { Name = "admin" });
            _system.Users.Add(new SerUser { Name = "guard" });
        }

        /// <summary>
        /// Each call gives a new controller acting as that user on the same camera. A lock taken
        /// through one controller is seen by the others.
        /// </summary>
        private InMemoryPtzController CameraAs(string user) => new InMemoryPtzController(_camera, _system.Users.Single(u => u.Name == user));

        /// <summary>
        /// Hands out the camera's adapter as the Serenity adapter provider does.
        /// </summary>
        private class AdapterProvider : IPtzAdapterProvider
        {
            private readonly IPtzAdapter _adapter;

            /// <summary>
            /// The adapter is built once, so the cached, fresh and direct lookups all return the
            /// same one.
            /// </summary>
            public AdapterProvider(ISerPtzController camera)
            {
                _adapter = new SerenityPtzAdapter(camera, new SerenityPresetProvider(camera));
            }

            public Task<IPtzAdapter> GetPtzAdapterFromCache() => Task.FromResult(_adapter);
            public Task<IPtzAdapter> GetPtzAdapter() => Task.FromResult(_adapter);
            public Task<IPtzAdapter> GetPtzAdapterDirect() => Task.FromResult(_adapter);
        }

        private static SerenityPtzController CreateController(ISerPtzController camera)
        {
            var cellId = Guid.NewGuid();
            var schedulerFactory = new SchedulerFactory();
            var provider = new AdapterProvider(camera);
            // Every component shares the same cell id and provider, so they all act on one
            // adapter.
            return new SerenityPtzController(cellId,
                                             schedulerFactory,
                                             provider,
                                             new PanTiltComponent(provider, cellId),
                                             new FocusComponent(provider, cellId),
                                             new IrisComponent(provider, cellId),
                                             new LockComponent(provider, cellId, schedulerFactory.GetUIScheduler(), SystemClock.Instance),
                                             new SerenityJoystickComponent(provider, cellId),
                                             new SerenityZoomComponent(provider, cellId, schedulerFactory),
                                             new CenterComponent(provider, cellId),
                                             new PresetsAndPatternsComponent(provider));
        }

        [Fact]
        public async Task ZoomsAndUsesPresetsOfThePtzCamera()
        {
            var camera = CameraAs("admin");
            var controller = CreateController(camera);

            Assert.True(await controller.Initialize());
            await controller.Zoom.ZoomToPercent(50);
            // 50% of the zoom range 100 to 1000 is 100 + 0.5 × 900 = 550.
            Assert.Equal(550, camera.z);

            var presets = await controller.PresetsAndPatterns.GetPtzPresets();
            Assert.Equal(new[] { "Gate" }, presets.Select(p => p.Name));
            // Allowed by HasAddPresetPermission; the new preset is added at index 2 next to the
            // existing one.
            Assert.True(await controller.PresetsAndPatterns.AddPreset(2));
            Assert.Equal(new[] { 1, 2 }, _camera.Presets.Items.Select(p => p.Index));
        }

        [Fact]
        public async Task CenteringOnARotatedVideoSendsThePointOfTheNativeImage()
        {
            var camera = CameraAs("admin");
            var adapter = await new AdapterProvider(camera).GetPtzAdapter();

            // A click right of the center of a video turned by 90 degrees lies above the center of the native image.
            await adapter.Center(new Point(0.75, 0.5), 90);

            // All of the click's horizontal offset comes back as vertical: x is 0 and y is 50.
            Assert.Equal(0, camera.x);
            Assert.Equal(50, camera.y);
        }

        [Fact]
        public async Task AJoystickMoveOnACameraLockedByAnotherUserIsRefusedAndReported()
        {
            var guardAdapter = await new AdapterProvider(CameraAs("guard")).GetPtzAdapter();
            // The guard holds the lock for five minutes before the admin tries to move.
            await guardAdapter.Lock(TimeSpan.FromMinutes(5));

            var camera = CameraAs("admin");
            var controller = CreateController(camera);
            Assert.True(await controller.Initialize());
            var recipient = new object();
            PtzErrorMessage error = null;
            // A separate recipient is unregistered in finally, so the shared messenger keeps no
            // handler after this test.
            Messenger.Default.Register<PtzErrorMessage>(recipient, m => error = m);
            try
            {
                await controller.HandleJoystickData(500, 0, 0, 0);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }

            Assert.NotNull(error);
            Assert.Equal(_camera.ID, error.DataSourceId);
            // The refused move leaves the camera still, and the guard still holds the lock.
            Assert.False(camera.IsMoving);
            Assert.True((await guardAdapter.GetLockState()).IsLockedByCurrentUser);
        }

        /// <summary>
        /// Reads the time of the scheduler that runs the lock's renewal.
        /// </summary>
        private class SchedulerClock : IClock
        {
            private readonly IScheduler _scheduler;

            public SchedulerClock(IScheduler scheduler)
            {
                _scheduler = scheduler;
            }

            public Instant GetCurrentInstant() => Instant.FromDateTimeOffset(_scheduler.Now);
        }

        [Fact]
        public async Task ALockUsedHoursAfterItWasTakenIsRenewedForAWholeDay()
        {
            var camera = CameraAs("admin");
            // Virtual time starts at 08:00 UTC.
            var scheduler = new HistoricalScheduler(new DateTimeOffset(2024, 3, 1, 8, 0, 0, TimeSpan.Zero));
            // The same scheduler runs the renewal and drives the lock's clock.
            var cellLock = new LockComponent(new AdapterProvider(camera), Guid.NewGuid(), scheduler, new SchedulerClock(scheduler));

            await cellLock.Lock();
            // The last command comes at 14:00; the renewal runs at 08:00 the next day.
            cellLock.LastPtzCommandTime = scheduler.Now.AddHours(6).UtcDateTime;
            // Advancing 24 hours reaches the renewal at 08:00 the next day.
            scheduler.AdvanceBy(TimeSpan.FromHours(24));

            Assert.True(cellLock.IsLocked);
            // The lock is renewed for 24 × 60 × 60 = 86400 seconds.
            Assert.Equal((uint?)(24 * 60 * 60), (await camera.GetPtzLock()).ExpireTime);
        }
    }
}
