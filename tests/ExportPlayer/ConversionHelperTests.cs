using System;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Xunit;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// The export player's value conversion: an id string reads as a plain or nullable id, and a
    /// missing value read as a nullable id gives no id.
    /// </summary>
    public class ConversionHelperTests
    {
        [Fact]
        public void AnIdStringConvertsToAGuid_AndAMissingValueToNoNullableGuid()
        {
            var id = Guid.NewGuid();

            Assert.Equal(id, Helper.GetConvertedValue<Guid>(id.ToString()));
            Assert.Equal(id, Helper.GetConvertedValue<Guid?>(id.ToString()));
            Assert.Null(Helper.GetConvertedValue<Guid?>(null));
            Assert.Null(Helper.GetConvertedValue<Guid?>(DBNull.Value));
        }
    }
}
