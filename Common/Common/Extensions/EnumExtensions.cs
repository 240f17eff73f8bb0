using System;
using System.ComponentModel;
using System.Reflection;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's [Description] text, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The text shown for an enum value: the PhoenixStrings entry "Type_Value" (or "Value"), else
        /// its [Description], else its name split into words ("LockBookmarks" gives "Lock Bookmarks").
        /// </summary>
        public static string GetLocalizedDescription(this Enum value)
        {
            var name = value.ToString();
            var resources = Dranetia.Phoenix.Common.Resources.PhoenixStrings.ResourceManager;
            var culture = Dranetia.Phoenix.Common.Resources.PhoenixStrings.Culture;
            var text = resources.GetString(value.GetType().Name + "_" + name, culture) ?? resources.GetString(name, culture);
            if (text != null)
            {
                return text;
            }
            var description = value.GetDescription();
            return description == name ? System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ") : description;
        }
    }
}
