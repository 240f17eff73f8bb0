using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.UI.Login.TimeSyncWarning;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The time-sync warning shown after login when the server clock is too far off.
    /// </summary>
    public class TimeSyncWarningTests
    {
        [Fact]
        public void OneSystem_PutsTheDifferenceInTheMessage_SeveralAreListedByName()
        {
            var single = new TimeSyncWarningDialogViewModel(TimeSpan.FromSeconds(90));
            // The difference is written in seconds with two decimals: 90 seconds reads as 90.00.
            Assert.Contains("90.00", single.Message);
            Assert.False(single.ShowSystems);

            var several = new TimeSyncWarningDialogViewModel(new List<TimeSyncWarningModel>
            {
                new TimeSyncWarningModel("West", "10.0.0.2", TimeSpan.FromSeconds(61.5)),
                new TimeSyncWarningModel("East", "10.0.0.1", null),
            });
            Assert.True(several.ShowSystems);
            // Systems are sorted by name, not kept in the order given.
            Assert.Equal(new[] { "East", "West" }, several.Systems.Select(s => s.Name));
            // A system whose difference is unknown shows an empty string.
            Assert.Equal(new[] { "", "61.50" }, several.Systems.Select(s => s.FriendlyDifference));
        }
    }
}
