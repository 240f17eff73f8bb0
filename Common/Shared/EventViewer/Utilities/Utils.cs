using System.Globalization;
using System.Linq;

namespace Dranetia.Phoenix.Shared.EventViewer.Utilities
{
    /// <summary>
    /// Turns event property names and values into display text.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// "door_forced_open" becomes "Door Forced Open": underscores split the words and each
        /// word starts with a capital.
        /// </summary>
        public static string GetCamelCaseName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            var words = name.Split('_').Where(w => w.Length > 0)
                .Select(w => char.ToUpper(w[0], CultureInfo.CurrentCulture) + w.Substring(1));
            return string.Join(" ", words);
        }

        /// <summary>
        /// A label followed by a colon, as shown before its value.
        /// </summary>
        public static string PrepLabel(string label)
        {
            return string.IsNullOrEmpty(label) ? label : label.Trim() + ":";
        }
    }
}
