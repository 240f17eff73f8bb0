/*
 * Code-behind for a trash-bin dialog window that switches to software rendering once loaded and
 * cleans up its view model when closing.
 */
using System.ComponentModel;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Exports
{
    public partial class ExportsTrashBinWindow : DialogWindow
    {
        public ExportsTrashBinWindow()
        {
            Loaded += (s, e) => 
                this.ForceSoftwareRenderingForWindow();

            InitializeComponent();
        }

        /// <summary>
        /// Cleanup runs only when the DataContext is an ExportsTrashBinWindowViewModel, and it runs
        /// before base.OnClosing raises Closing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            (DataContext as ExportsTrashBinWindowViewModel)?.Cleanup();
            base.OnClosing(e);
        }
    }
}
