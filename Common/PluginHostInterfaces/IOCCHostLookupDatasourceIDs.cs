using System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostLookupDatasourceIDs
    {
        /// <summary>
        /// A camera number may map to several data source ids, hence a list.
        /// </summary>
        List<string> LookupDatasourceIDs(string cameraNumber);
    }
}
