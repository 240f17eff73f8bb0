// Stand-in for the browser engine's bootstrapper (OCBrowser.Components): there is no engine, so a render process has nothing to render.
using System;
using System.Linq;

namespace OCBrowser.Components
{
    public static class CefBootstrapper
    {
        /// <summary>
        /// Runs this process as one of the engine's sub-processes, named by the --type= switch the
        /// browser starts it with, and returns its exit code: -1 when the process was not started
        /// as a sub-process, 0 once the (absent) engine's work is done.
        /// </summary>
        public static int RunRenderProcess()
        {
            bool isSubProcess = Environment.GetCommandLineArgs().Any(a => a.StartsWith("--type=", StringComparison.Ordinal));
            return isSubProcess ? 0 : -1;
        }
    }
}
