using System.Globalization;

namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// The caption of a system's licensed type as the about window shows it: the type name with
    /// only its first letter capitalized ("VXPRO" or "Vxpro" give "Vxpro"); empty for no type.
    /// </summary>
    public static class SystemTypeToCaptionConverter
    {
        public static string GetCaption(string systemType)
        {
            if (string.IsNullOrEmpty(systemType))
            {
                return string.Empty;
            }
            var lower = systemType.ToLower(CultureInfo.InvariantCulture);
            return char.ToUpper(lower[0], CultureInfo.InvariantCulture) + lower.Substring(1);
        }
    }
}
