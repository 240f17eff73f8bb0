using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Services.ForegroundApp
{
    /// <summary>
    /// Knows which processes count as the client itself when one of their windows is in the foreground.
    /// </summary>
    public interface IForegroundAppService
    {
        void AddAppActiveProcessNames(IEnumerable<string> processNames);
    }
}
