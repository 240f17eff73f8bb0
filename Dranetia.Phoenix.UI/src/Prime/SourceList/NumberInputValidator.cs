/*
 * Validates number input text: empty input passes, and anything else must parse as a non-negative
 * int.
 */
using System.ComponentModel.DataAnnotations;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class NumberInputValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Null or empty input counts as valid, leaving the number unset.
            if (value != null && !value.ToString().IsNullOrEmpty())
            {
                if (int.TryParse(value.ToString(), out var result))
                {
                    // Zero is accepted; -1 gives the "positive integer" error.
                    if (result >= 0)
                        return null;

                    return new ValidationResult("Must be a positive integer.");
                }

                // Covers non-numeric text and values outside int range, such as "99999999999".
                return new ValidationResult("Not a valid number.");
            }

            return null;
        }
    }
}
