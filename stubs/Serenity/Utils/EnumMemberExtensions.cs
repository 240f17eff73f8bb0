// Stand-in for the video management server's client SDK (Dranetia.Serenity): the wire value of an enum member.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Dranetia.Serenity.Utils
{
    public static class EnumMemberExtensions
    {
        /// <summary>
        /// The EnumMember value of the member, or its name when it has none.
        /// </summary>
        public static string GetEnumMemberValue(this Enum value)
        {
            var name = value.ToString();
            var member = value.GetType().GetField(name);
            return member?.GetCustomAttributes<EnumMemberAttribute>(false).FirstOrDefault()?.Value ?? name;
        }
    }
}
