using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.Tests.Maps;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    public class LogOffTests
    {
        /// <summary>
        /// Plug-in cells are found, but the only one is already closing, so none is left to ask.
        /// </summary>
        private static ShutdownManager NewManagerWithPlugInsThatAreAlreadyClosing()
        {
            var pluginFinder = Substitute.For<IPluginFinder>();
            pluginFinder.AnyPlugins(ShutdownOptions.Shutdown).Returns(Task.FromResult(true));
            pluginFinder.ExtractPlugins(ShutdownOptions.Shutdown).Returns(Task.FromResult<IList<ICanShutdown>>(new List<ICanShutdown>()));
            return new ShutdownManager(null, pluginFinder, null, null, new InlineDispatcher(), Substitute.For<ISchedulerFactory>(), null);
        }

        /// <summary>
        /// The shutdown task keeps its unresponsive-plug-ins dialog (a WPF window) in a field.
        /// </summary>
        [WpfFact]
        public async Task LoggingOff_EndsTheQueuedClosesAsRefused_AndTheSameCloseCanBeAskedForAgain()
        {
            var manager = NewManagerWithPlugInsThatAreAlreadyClosing();
            try
            {
                var answers = new List<bool>();
                Action<bool> exit = success => answers.Add(success);

                // Nobody is logged in, so no task loop runs and the exit request waits in the queue.
                var waiting = manager.RequestClose(ShutdownOptions.Shutdown, exit);
                Assert.True(SpinWait.SpinUntil(() => manager.PendingTasksCount == 1, TimeSpan.FromSeconds(10)));

                Messenger.Default.Send<UserLogoffMessage, ShutdownManager>(new UserLogoffMessage());

                await waiting.WithTimeout();
                Assert.Equal(new[] { false }, answers);

                // At the next login the same request is taken up, not turned away as a duplicate.
                Messenger.Default.Send<UserLoginMessage, ShutdownManager>(new UserLoginMessage(null, null));
                manager.RequestClose(ShutdownOptions.Shutdown, exit);
                Assert.True(SpinWait.SpinUntil(() => answers.Count == 2, TimeSpan.FromSeconds(10)));
                Assert.Equal(new[] { false, true }, answers);
            }
            finally
            {
                manager.Dispose();
            }
        }

        [WpfFact]
        public async Task AClose_WhosePlugInsAreAlreadyClosing_GoesAheadAndEnds()
        {
            var manager = NewManagerWithPlugInsThatAreAlreadyClosing();
            try
            {
                Messenger.Default.Send<UserLoginMessage, ShutdownManager>(new UserLoginMessage(null, null));
                var answers = new List<bool>();

                await manager.RequestClose(ShutdownOptions.Shutdown, success => answers.Add(success)).WithTimeout();

                Assert.Equal(new[] { true }, answers);
            }
            finally
            {
                manager.Dispose();
            }
        }
    }
}
