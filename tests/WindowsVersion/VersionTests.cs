using System;
using WindowsVersion.Enums;
using Xunit;

namespace Dranetia.Phoenix.Tests.WindowsVersion
{
    public class VersionTests
    {
        [Fact]
        public void GetWindowsVersion_OnAnUnknownSystem_AnswersNotSupported()
        {
            var version = global::WindowsVersion.Version.GetWindowsVersion();

            // Any machine must get a defined member, and NotSupported is required only outside
            // Windows NT.
            Assert.True(Enum.IsDefined(typeof(WindowsOsVersion), version));
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                Assert.Equal(WindowsOsVersion.NotSupported, version);
        }
    }
}
