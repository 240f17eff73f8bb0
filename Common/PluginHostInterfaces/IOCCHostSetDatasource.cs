using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostSetDatasource
    {
        /// <summary>
        /// utcTime may be null; a given time must be in UTC.
        /// </summary>
        void SetDatasource(string datasourceId, DateTime? utcTime);
    }
}
