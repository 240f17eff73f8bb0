using System.Globalization;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Login.ValidationRules
{
    // This class is described in the Microsoft example at
    // http://msdn2.microsoft.com/en-us/library/ms753944.aspx#Custom_Rule_Example
    // Checks for a non-unique monitor number
    public class MonitorNumberValidation : ValidationRule
    {
        /// <summary>
        /// Must be set before validation runs; Validate reads it without a null check.
        /// </summary>
        public IsUniqueChecker IsUniqueChecker { get; set; }

        /// <summary>
        /// The value passed in is ignored; the result depends only on the bound uniqueness flag.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!IsUniqueChecker.IsUnique) 
            {
                return new ValidationResult(false, PhoenixStrings.MonitorNumberCustomValidationError);
            }
            return new ValidationResult(true, null);
        }
    }
}
