using System.Reflection;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// The version of the program's own assembly.
    /// </summary>
    public class AssemblyVersionInformationProvider : IVersionInformationProvider
    {
        public string GetVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.ToString();
        }
    }
}
