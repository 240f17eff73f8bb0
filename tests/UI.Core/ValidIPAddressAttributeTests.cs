using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Core.ValidationAttributes;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    public class ValidIPAddressAttributeTests
    {
        private class DecoderAddress
        {
            [ValidIPAddress]
            public string Address { get; set; }
        }

        private static List<ValidationResult> Validate(string address)
        {
            var results = new List<ValidationResult>();
            var model = new DecoderAddress { Address = address };
            Validator.TryValidateObject(model, new ValidationContext(model), results, true);
            return results;
        }

        [Theory]
        [InlineData("192.168.1.10")]
        [InlineData("10.0.0.1")]
        [InlineData("::1")]
        public void WrittenAddresses_AreAccepted(string address)
        {
            Assert.Empty(Validate(address));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("camera-1")]
        [InlineData("1.2.3")]
        [InlineData("192.168.001.010")]
        [InlineData("256.1.1.1")]
        public void OtherText_IsRefusedWithTheInvalidAddressMessage(string address)
        {
            var results = Validate(address);

            Assert.Single(results);
            Assert.Equal(PhoenixStrings.InvalidIPAddress, results[0].ErrorMessage);
        }
    }
}
