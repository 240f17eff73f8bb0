using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Finds the theme's colour step of a brush. Theme brushes are keyed "Color" + step + "Brush"
    /// (ColorD1Brush, ColorActiveABrush); images made for a step end with it ("...34x34D1Image").
    /// </summary>
    public class ColorStepHelper
    {
        private const string KeyPrefix = "Color";
        private const string KeySuffix = "Brush";

        /// <summary>
        /// The key of the application's theme brush that has the colour of the given brush, or null.
        /// </summary>
        public string GetBrushKey(SolidColorBrush brush)
        {
            var resources = Application.Current?.Resources;
            if (brush == null || resources == null)
            {
                return null;
            }
            return FindKey(resources, brush.Color);
        }

        /// <summary>
        /// The step part of a theme brush key: "D1" for "ColorD1Brush"; null for other keys.
        /// </summary>
        public string ExtractColorCode(string brushKey)
        {
            if (brushKey == null || !brushKey.StartsWith(KeyPrefix) || !brushKey.EndsWith(KeySuffix) ||
                brushKey.Length <= KeyPrefix.Length + KeySuffix.Length)
            {
                return null;
            }
            return brushKey.Substring(KeyPrefix.Length, brushKey.Length - KeyPrefix.Length - KeySuffix.Length);
        }

        private string FindKey(ResourceDictionary resources, Color color)
        {
            foreach (DictionaryEntry entry in resources)
            {
                if (entry.Key is string key && ExtractColorCode(key) != null && entry.Value is SolidColorBrush brush &&
                    brush.Color == color)
                {
                    return key;
                }
            }
            foreach (var merged in resources.MergedDictionaries)
            {
                var key = FindKey(merged, color);
                if (key != null)
                {
                    return key;
                }
            }
            return null;
        }
    }
}
