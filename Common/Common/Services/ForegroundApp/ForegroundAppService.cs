using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Services.ForegroundApp
{
    /// <summary>
    /// Holds the names of the processes (the client's plug-in processes) whose foreground windows count as the client's.
    /// </summary>
    public class ForegroundAppService : IForegroundAppService
    {
        private readonly HashSet<string> _appActiveProcessNames = new HashSet<string>();

        public void AddAppActiveProcessNames(IEnumerable<string> processNames)
        {
            lock (_appActiveProcessNames)
            {
                _appActiveProcessNames.UnionWith(processNames);
            }
        }
    }
}
