using System.ComponentModel.DataAnnotations;

namespace Dranetia.Phoenix.Common.Validation
{
    /// <summary>
    /// The value is required while another property of the same object holds the given value.
    /// </summary>
    public class RequiredIfAttribute : ValidationAttribute
    {
        public RequiredIfAttribute(string otherProperty, object otherValue)
        {
            OtherProperty = otherProperty;
            OtherValue = otherValue;
        }

        public string OtherProperty { get; }

        public object OtherValue { get; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // The property is looked up by name on the object's runtime type. A name it doesn't
            // find reads as null, which then matches a null OtherValue.
            var property = validationContext.ObjectType.GetProperty(OtherProperty);
            var other = property?.GetValue(validationContext.ObjectInstance);

            // The value passes when the other property differs or when it is given. Only null and
            // the empty string count as missing; whitespace counts as given.
            if (!Equals(other, OtherValue) || (value != null && !(value is string s && s.Length == 0)))
            {
                return ValidationResult.Success;
            }

            // With no member name, the error names no member.
            return new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} is required",
                validationContext.MemberName == null ? null : new[] { validationContext.MemberName });
        }
    }
}
