using System.ComponentModel.DataAnnotations;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Core.ValidationAttributes;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    public class ValidIPAddressAttributeTests
    {
        private static ValidationResult Validate(string address)
        {
            // The attribute checks only the value. The context's object is a plain placeholder.
            return new ValidIPAddressAttribute().GetValidationResult(address, new ValidationContext(new object()));
        }

        [Fact]
        public void AWrittenAddress_IsAccepted()
        {
            Assert.Equal(ValidationResult.Success, Validate("192.168.1.10"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("camera-1")]
        // Read as an address, but not written the way it prints back.
        [InlineData("192.168.001.010")]
        public void OtherText_IsRefusedWithTheInvalidAddressMessage(string address)
        {
            // ValidationResult.Success is null, so an accepted value gives a null message and
            // fails this check.
            Assert.Equal(PhoenixStrings.InvalidIPAddress, Validate(address)?.ErrorMessage);
        }
    }
}
