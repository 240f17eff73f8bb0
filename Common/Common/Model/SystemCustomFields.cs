using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A site's values of the user-defined columns of the systems list; a column binds to the member
    /// "_custom_column" + the field's name (a field the site has no value for reads as empty).
    /// </summary>
    public class SystemCustomFields : DynamicObject
    {
        public const string MEMBER_PREFIX = "_custom_column";

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public SystemCustomFields(IEnumerable<CustomFieldModel> customFields)
        {
            foreach (var field in customFields ?? Enumerable.Empty<CustomFieldModel>())
            {
                if (!string.IsNullOrEmpty(field?.Name))
                {
                    _values[field.Name] = field.Value;
                }
            }
        }

        public IEnumerable<string> FieldNames => _values.Keys;

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            if (!binder.Name.StartsWith(MEMBER_PREFIX))
            {
                return false;
            }
            _values.TryGetValue(binder.Name.Substring(MEMBER_PREFIX.Length), out var value);
            result = value ?? string.Empty;
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _values.Keys.Select(name => MEMBER_PREFIX + name);
        }
    }
}
