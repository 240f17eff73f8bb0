/*
 * Sets up the export-archive dialog: on load it sizes itself to a DPI-scaled width, and it refuses
 * to close while its view model reports that export preparation is still running. The constructor
 * registers the rendering handler before InitializeComponent and the width handler after it.
 * OnClosing expects DataContext to be an ExportArchiveWindowViewModel.
 */
using System;
using System.Runtime.CompilerServices;
using Dranetia.Phoenix.UI.Exports;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.PerMonitorDpi;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Exports
{
    public partial class ExportArchiveWindow : DialogWindow
    {
        public ExportArchiveWindow()
        {
            try
            {
                // Added before InitializeComponent, so this handler runs ahead of the width
                // adjustment on Loaded.
                Loaded += ( s, e ) =>
                {
                    this.ForceSoftwareRenderingForWindow();
                };

                InitializeComponent();
                // If InitializeComponent throws, the exception is only logged and this width
                // handler is never attached.
                Loaded += ExportArchiveWindow_Loaded;
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
        }

        private void ExportArchiveWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            AdjustWidth();
        }

        protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
        {
            var vm = (ExportArchiveWindowViewModel)DataContext;
            // A true result cancels the close; otherwise the view model is cleaned up before the
            // base close proceeds.
            if ( !vm.ShowPreparationInProgressCloseErrorDialogIfPreparing() )
            {
                vm.Cleanup();
                base.OnClosing( e );
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void AdjustWidth()
        {
            // The 880 base width is multiplied by the window's scale ratio, so a ratio of 1.5
            // gives 1320 while the current height is kept.
            var width = MonitorDpi.GetScaleRatioForWindow(this) * 880;
            CommonGlobalWindowManager.MoveAndResizeWindow(this, height: ActualHeight, width: width);
        }
    }
}
