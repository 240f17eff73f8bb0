/*
 * Starts asynchronously with a startup stage notifier, and stops synchronously.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Startup;

namespace Dranetia.Phoenix.UI.Util
{

   public interface ITucsonManager
   {
      Task Start(INotifyStartupStageChanged startUpChangeNotifier);

      void Stop();
   }
}
