/*
 * Process entry point that runs CefBootstrapper.RunRenderProcess and exits with its returned code.
 */
using OCBrowser.Components;

namespace Dranetia.Plugins.OCBrowser.RenderProcess {
    class Program {
        static int Main(string[] args) {
            // Command-line args are not passed along here.
            return CefBootstrapper.RunRenderProcess();
        }
    }
}
