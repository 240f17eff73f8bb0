/*
 * Exposes a single Initialize call that takes no arguments.
 */
namespace Dranetia.Phoenix.UI.Util
{
   public interface ISnapshotDisposer
   {
      void Initialize();
   }
}
