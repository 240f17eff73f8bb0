/*
 * Generic over any container type, this finds shutdown-capable plugins in it, or reports
 * asynchronously whether there are any.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
   public interface IPluginFinder
   {
      Task<IList<ICanShutdown>> ExtractPlugins<T>(T pluginContainer);

      Task<bool> AnyPlugins<T>(T pluginContainer);
   }
}
