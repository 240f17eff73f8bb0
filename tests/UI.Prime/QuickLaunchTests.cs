using System.Collections.Generic;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Prime.QuickLaunch;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// Pinning a group to the quick launch bar tells the bar (which hides its pin hint then).
    /// </summary>
    public class QuickLaunchTests
    {
        [Fact]
        public void PinningAGroupIsAnnouncedOncePerChange()
        {
            var announced = new List<QuickLaunchGroupModel>();
            var listener = new object();
            // Messenger.Default is process-wide. The finally unregisters the listener so it does
            // not outlive the test.
            Messenger.Default.Register<QuickLaunchButtonChangedMessage>(listener, m => announced.Add(m.QuickLaunchGroup));
            try
            {
                var group = new QuickLaunchGroupModel(QuickLaunchGroupType.Workspaces, "Workspaces", "GridWksp16x16");

                group.IsSelected = true;
                // Setting the value it already has sends nothing, so two changes give two
                // messages, not three.
                group.IsSelected = true;
                group.IsSelected = false;

                Assert.Equal(new[] { group, group }, announced);
                Assert.Equal(QuickLaunchGroupType.Workspaces, announced[0].GroupType);
            }
            finally
            {
                Messenger.Default.Unregister(listener);
            }
        }
    }
}
