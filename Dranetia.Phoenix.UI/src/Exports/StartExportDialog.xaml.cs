/*
 * Runs the start-export dialog's view behavior. The export name box has its text selected and is
 * focused on the first binding update only. The window is re-centered when the list of clips that
 * are not included changes size while it is shown.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Exports
{
    public partial class StartExportDialog : LargeHighVisibilityDialog
    {
        private bool _selectAllAndFocusText = true;

        public StartExportDialog()
        {
            // Added before InitializeComponent, so it is the first Loaded handler.
            Loaded += ( s, e ) =>
            {
                this.ForceSoftwareRenderingForWindow();
            };

            InitializeComponent();
        }

        private void exportNameTextBox_TargetUpdated(
            object sender, System.Windows.Data.DataTransferEventArgs e )
        {
            if ( _selectAllAndFocusText )
            {
                exportNameTextBox.SelectAll();
                exportNameTextBox.DispatcherFocus( Dispatcher );
                // Clearing the flag stops later binding updates from selecting the text again and
                // taking focus.
                _selectAllAndFocusText = false;
            }
        }

        private void ClipsNotIncluded_SizeChanged( object sender,
            System.Windows.SizeChangedEventArgs e )
        {
            // Resize events from before loading, or from while the list is hidden, do not move the
            // window.
            if ( IsLoaded && clipsNotIncludedScrollViewer.IsVisible )
            {
                this.CenterWindowOnScreen();
            }
        }
    }
}
