/*
 * Mutable holder pairing a shortcut string with its preset shortcut type and owner; the
 * parameterless constructor leaves all three at their defaults.
 */
namespace Dranetia.Phoenix.UI.Util
{
    public class OverwritePresetShortcutRequest
    {
        public OverwritePresetShortcutRequest()
        {
        }

        public OverwritePresetShortcutRequest(string shortcut, PresetShortcutType type, string owner)
        {
            Shortcut = shortcut;
            Type = type;
            Owner = owner;
        }

        public string Shortcut { get; set; }

        public PresetShortcutType Type { get; set; }

        public string Owner { get; set; }
    }
}
