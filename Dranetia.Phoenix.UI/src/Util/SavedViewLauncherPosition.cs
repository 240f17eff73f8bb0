/*
 * Selects the position the saved view launcher targets: the active tab or prime.
 */
namespace Dranetia.Phoenix.UI.Util
{
   public enum SavedViewLauncherPosition
   {
      ACTIVE_TAB,
      PRIME
   }
}
