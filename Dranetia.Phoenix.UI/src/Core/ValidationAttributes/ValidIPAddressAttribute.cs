/*
 * Validation attribute that accepts a value only if it is a string that parses as an IP address
 * and matches the parsed address's canonical text exactly.
 */
using System.ComponentModel.DataAnnotations;
using System.Net;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Core.ValidationAttributes
{
    public class ValidIPAddressAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var text = value as string;
            if (!text.HasValue() || !IPAddress.TryParse(text, out var result))
            {
                return false;
            }

            if (!result.ToString().Equals(text))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The field name is ignored and one fixed resource message is returned.
        /// </summary>
        public override string FormatErrorMessage(string name)
        {
            return PhoenixStrings.InvalidIPAddress;
        }
    }
}
