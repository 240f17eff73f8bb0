using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Tag validation attribute to check for required tags when a name is given
    /// </summary>
    public sealed class TagValidationAttribute : ValidationAttribute
    {
        public string PropertyName { get; private set; }

        public TagValidationAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (validationContext == null)
            {
                // Without a context the property cannot be looked up, so the value passes.
                return null;
            }

            PropertyInfo property = validationContext.ObjectType.GetProperty(PropertyName);
            if (property == null)
            {
                return new ValidationResult(
                    string.Format(CultureInfo.CurrentCulture, "Unknown property " + PropertyName));
            }

            // The named property is read as a string, so a non-string property throws here; null,
            // empty or whitespace counts as blank.
            var isAlreadyRequiredByOwnAttributes = string.IsNullOrWhiteSpace((string)property.GetValue(validationContext.ObjectInstance, null));

            // No need to check tags if the name is already required by its own attributes
            if (isAlreadyRequiredByOwnAttributes)
            {
                // With a blank name, tags are not checked and the result is always valid.
                return null;
            }

            // Check tags for a missing list
            if (value == null)
            {
                // Fails only when the name is set and the tag list is null; an empty list still
                // passes.
                return new ValidationResult(ErrorMessage);
            }

            return null;
        }
    }
}
