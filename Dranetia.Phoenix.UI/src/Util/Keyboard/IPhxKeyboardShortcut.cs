/*
 * Exposes a keyboard shortcut only through its read-only display string.
 */
namespace Dranetia.Phoenix.UI.Util.Keyboard
{
   public interface IPhxKeyboardShortcut
   {
      string DisplayString { get; }
   }
}
