/*
 * Launches the external VxToolbox program or, when it is already attached over a named pipe, hands
 * it a device selection and brings its window forward. The constructor starts the pipe server and
 * reads the program's path from the LocalMachine registry once. Open builds a selection message,
 * and OpenVxToolBox either sends it over the pipe or passes it as command-line arguments to a new
 * process. IsConnected reflects the pipe state and AppExists the cached FileInfo, and Dispose
 * unregisters from the pipe before stopping it.
 */
using Dranetia.Phoenix.Common.NamedPipes;
namespace Dranetia.Phoenix.UI.Util
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using Microsoft.Win32;

    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.Interfaces;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Windows;
    using Dranetia.Serenity.Interfaces;
    using System.Windows.Forms;

    public class DranetiaToolsManager : IDranetiaToolsManager, IDisposable
    {
        /// <summary>
        /// The executable's full path is read from the ExeFullPath value under this LocalMachine
        /// subkey; the process name is used to find a running instance.
        /// </summary>
        private const Microsoft.Win32.RegistryHive SERVICE_HIVE = Microsoft.Win32.RegistryHive.LocalMachine;
        private const string SUB_KEY = @"SOFTWARE\Dranetia\VxToolbox";
        private const string FULL_PATH_KEY = "ExeFullPath";
        private const string DRANETIA_TOOLS_PROCESS_NAME = "VxToolbox";
        private readonly IRegistryUtils _registryUtils;
        private readonly INamedPipesServerManager _namedPipesServerManager;
        /// <summary>
        /// Set in the constructor and left null when the registry gave no path; LaunchApplication
        /// refreshes it before checking existence.
        /// </summary>
        private readonly FileInfo _dranetiaToolsExe;

        public bool IsConnected => this._namedPipesServerManager.IsConnected;

        /// <summary>
        /// False both when no path was found and when the file is missing.
        /// </summary>
        public bool AppExists => this._dranetiaToolsExe?.Exists ?? false;

        public DranetiaToolsManager(IRegistryUtils registryUtils)
        {
            this._registryUtils = registryUtils;

            this._namedPipesServerManager = new NamedPipesServerManager();
            // The pipe server is started before the registry read, so it runs even when no path is
            // found and the constructor returns early.
            this._namedPipesServerManager.Start("OpsCenterDranetiaToolsPipe");
            this._namedPipesServerManager.RegisterForMessages<GenericMessage>(this, this.NamesPipesMessageReceived);

            string appPath = null;
            try
            {
                // GetRegistryValue turns access, security and null-reference errors into a null
                // result; an InvalidOperationException is handled here instead, also leaving
                // appPath null.
                appPath = this.GetRegistryValue(FULL_PATH_KEY);
            }
            catch (InvalidOperationException ex)
            {
                Log.DebugFormat2("Could not get registry value for {0}. This is not necessarily a problem.", FULL_PATH_KEY, ex);
            }

            // With no path, _dranetiaToolsExe stays null and AppExists reports false; launch
            // attempts then just log a warning.
            if (string.IsNullOrEmpty(appPath))
            {
                Log.Warn("Dranetia Tools executable file path not found.");
                return;
            }

            this._dranetiaToolsExe = new FileInfo(appPath);
            if (!this.AppExists)
            {
                Log.Warn($"Dranetia Tools executable not found: {this._dranetiaToolsExe.FullName}");
            }
        }

        public async Task Open(ISerDataSource serDataSource)
        {
            try
            {
                // Any exception from fetching the device or opening is logged as a warning, so the
                // returned task does not fault. A null device still yields a message carrying only
                // DataSourceID.
                ISerDevice device = await serDataSource.GetDevice();
                var msg = new SelectDeviceMessage()
                {
                    DataSourceID = serDataSource.ID,
                    DeviceID = device?.Id,
                    IPAddress = device?.Ip,
                    SerialNumber = device?.Serial
                };

                await this.OpenVxToolBox(msg);
            }
            catch (Exception ex)
            {
                Log.WarnException("Error launching VxToolbox", ex);
            }
        }

        public async Task Open()
        {
            try
            {
                await this.OpenVxToolBox(null);
            }
            catch (Exception ex)
            {
                Log.WarnException("Error launching VxToolbox", ex);
            }
        }

        private async Task OpenVxToolBox(SelectDeviceMessage msg)
        {
            // When a client is connected, the selection goes over the pipe and no new process
            // starts; with a null msg only the window is raised.
            if (this._namedPipesServerManager.IsConnected)
            {
                if (msg != null)
                {
                    await this.SendMessage(msg);
                }

                // Only the first process with this name is brought forward; with none running,
                // nothing more happens.
                var processes = Process.GetProcessesByName(DRANETIA_TOOLS_PROCESS_NAME);
                if (processes.Length > 0)
                {
                    var process = processes[0];
                    var prtPtr = process.MainWindowHandle;
                    var placement = Win32.GetWindowPlacement(prtPtr);

                    // Use windows placement (ShowWindowOptions) to see if VxToolbox is minimized.
                    // Then we need to restore
                    if (placement != null && placement.showCmd == ShowWindowOptions.SW_SHOWMINIMIZED)
                    {
                        Win32.ShowWindow(prtPtr, ShowWindowOptions.SW_RESTORE);
                    }
                    else
                    {
                        // SWP_NOMOVE and SWP_NOSIZE will make SetWindowPos a null operation, which will result in VxToolbox being activated and
                        // brought to the foreground if running.
                        Win32.SetWindowPos(prtPtr, IntPtr.Zero, 0, 0, 0, 0, SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE);
                    }
                }
            }
            else if (msg != null)
            {
                // Each non-empty field becomes one --Name=value argument. Example: DataSourceID
                // "7" and SerialNumber "S1" with the rest empty give "--DataSourceID=7
                // --SerialNumber=S1"; Trim removes only the outer spaces.
                var ds = StringExtensions.HasValue(msg.DataSourceID) ? "--DataSourceID=" + msg.DataSourceID : string.Empty;
                var deviceId = StringExtensions.HasValue(msg.DeviceID) ? "--DeviceID=" + msg.DeviceID : string.Empty;
                var ip = StringExtensions.HasValue(msg.IPAddress) ? "--IPAddress=" + msg.IPAddress : string.Empty;
                var serial = StringExtensions.HasValue(msg.SerialNumber) ? "--SerialNumber=" + msg.SerialNumber : string.Empty;
                this.LaunchApplication($"{ds} {deviceId} {ip} {serial}".Trim());
            }
            else
            {
                this.LaunchApplication(null);
            }
        }

        /// <summary>
        /// Returns true when a process was started and false, after a warning, when the executable
        /// is absent or its path was never found; the callers here ignore the result.
        /// </summary>
        private bool LaunchApplication(string arguments)
        {
            // Make sure the path hasn't been updated in the registry since
            // the path was last verified
            this._dranetiaToolsExe?.Refresh();

            if (this.AppExists)
            {
                // Set the window in focus
                var process = Process.Start(
                    new ProcessStartInfo
                    {
                       Arguments = arguments,
                       FileName = this._dranetiaToolsExe.FullName,
                       WorkingDirectory = this._dranetiaToolsExe.Directory.FullName
                    });

                // SWP_NOMOVE and SWP_NOSIZE will make SetWindowPos a null operation, which will result in VxToolbox being activated and
                // brought to the foreground if running.
                Win32.SetWindowPos(process.MainWindowHandle, IntPtr.Zero, 0, 0, 0, 0, SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE);

                return true;
            }
            else
            {
                Log.Warn($"VxToolbox executable not found: {this._dranetiaToolsExe?.FullName}");
                return false;
            }
        }

        private async Task SendMessage(NamedPipesMessage msg)
        {
            if (this.IsConnected)
            {
                // Sends only while a client is connected; otherwise the message is dropped without
                // error. 5000 is passed as the send's timeout argument.
                await this._namedPipesServerManager.SendMessage(msg, 5000);
            }
        }

        private void NamesPipesMessageReceived(GenericMessage msg)
        {
        }

        private string GetRegistryValue(string valueName)
        {
            try
            {
                // Reads from the LocalMachine hive; access, security and null-reference failures
                // are logged at debug level and become a null result.
                return this._registryUtils.GetValue(SERVICE_HIVE, SUB_KEY, valueName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.DebugException(ex);
            }
            catch (System.Security.SecurityException ex)
            {
                Log.DebugException(ex);
            }
            catch (NullReferenceException ex)
            {
                Log.DebugException(ex);
            }

            return null;
        }

        public void Dispose()
        {
            // Removes this instance's message registration, then stops the pipe server started in
            // the constructor.
            this._namedPipesServerManager.UnregisterForMessages(this);
            this._namedPipesServerManager.Stop();
        }
    }
}
