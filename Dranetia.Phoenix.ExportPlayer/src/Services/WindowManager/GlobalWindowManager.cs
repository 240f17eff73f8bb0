/*
 * Starts the export player's user interface. It shows the main window at once, keeps it disabled
 * under a wait cursor until the orchestrator has started, and then lets the window's view model
 * run its startup work. Closing the window stops the orchestrator and removes the base temporary
 * directory used for exported zip files.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Dranetia.Phoenix.ExportPlayer.Views;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Services.WindowManager
{
    internal class GlobalWindowManager : IGlobalWindowManager, IWindowManager
    {
        private readonly IOrchestrator _orchestrator;

        public GlobalWindowManager(IOrchestrator orchestrator)
        {
            _orchestrator = orchestrator;
        }

        public async Task StartApplicationAsync()
        {
            Window mainWindow = new ExportPlayerWindow();
            Application.Current.MainWindow = mainWindow;
            Log.Debug("Showing the main window");
            mainWindow.Show();
            mainWindow.Closing += MainWindow_Closing;

            Log.Debug("Starting tucson interface");
            Mouse.OverrideCursor = Cursors.Wait;
            // The window is shown first but stays disabled, so no input reaches it before the
            // orchestrator is ready.
            mainWindow.IsEnabled = false;
            await _orchestrator.StartAsync(string.Empty);
            mainWindow.IsEnabled = true;
            Log.Debug("Tucson interface is ready - enabling the UI");
            Mouse.OverrideCursor = null;
            ((ExportPlayerWindowViewModel)mainWindow.DataContext).DoStartupInit();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // clean up a few things
            _orchestrator.Stop();
            ExportZipFileModel.DeleteBaseTempDirectory();
        }
        public int GetZIndex(Window window)
        {
            // Every window reports a z-index of 0.
            return 0;
        }
    }
}
