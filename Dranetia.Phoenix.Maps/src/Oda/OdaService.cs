/*
 * Holds the process-wide SDK resources: host services for reading and creating databases, the
 * DirectX graphics module, and a hidden window whose handle rendering devices draw to.
 * CreateDevice builds a device bound to that window, with a background color and a dark 256-entry
 * palette.
 */
using System;
using System.IO;
using Dranetia.Phoenix.Common.Logging;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Teigha.Core;
using Teigha.TD;
using Application = System.Windows.Application;
using Path = System.IO.Path;
using Visibility = System.Windows.Visibility;
using Window = System.Windows.Window;

namespace Dranetia.Phoenix.Maps.Oda
{
    public class OdaService : IDisposable
    {
        private readonly DranetiaExHostAppServices _hostAppServices;
        private readonly OdGsModule _gsModule;
        private readonly Window _win;
        private readonly HwndSource _hwndSource;

        public OdaService(DranetiaExHostAppServices hostAppServices)
        {
            _hostAppServices = hostAppServices;
            _gsModule = (OdGsModule)Globals.odrxDynamicLinker().loadModule("WinDirectX.txv", false);
            Globals.odrxDynamicLinker().loadApp("TD_DynBlocks");

            _win = new Window
            {
                Visibility = Visibility.Hidden,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
                Background = Brushes.Transparent,
                AllowsTransparency = true
            };
            // Showing and immediately hiding the window creates its native handle, which
            // PresentationSource needs in order to return an HwndSource.
            _win.Show();
            _win.Hide();
            _hwndSource = (HwndSource) PresentationSource.FromVisual(_win);
        }

        public OdDbDatabase ReadFile(string filePath)
        {
            return _hostAppServices.readFile(filePath);
        }

        public OdGsDevice CreateDevice(uint backgroundColor)
        {
            OdGsDevice device = _gsModule.createDevice();
            using (OdRxDictionary properties = device.properties())
            {
                // Every device gets the same hidden window handle, passed as a 32-bit integer.
                properties.putAt("WindowHWND", new OdRxVariantValue(_hwndSource.Handle.ToInt32()));
            }
            device.setBackgroundColor(backgroundColor);
            device.setLogicalPalette(AllPalettes.getDarkPalette(), 256);

            return device;
        }

        public void Dispose()
        {
            // Closes the window before releasing the host services and the graphics module.
            _win.Close();
            _hostAppServices.Dispose();
            _gsModule.Dispose();
        }

        internal OdDbDatabase CreateEmptyDb()
        {
            return _hostAppServices.createDatabase();
        }
    }
}
