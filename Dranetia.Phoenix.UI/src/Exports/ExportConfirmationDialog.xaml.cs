/*
 * Moves keyboard focus to the No button once each time the dialog becomes visible, using its
 * height to tell shown from hidden.
 */
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Exports
{
    // Interaction logic for ExportConfirmationDialog.xaml
    public partial class ExportConfirmationDialog : UserControl
    {
        bool focusSet;

        public ExportConfirmationDialog()
        {
            InitializeComponent();
            this.SizeChanged += ExportConfirmationDialog_SizeChanged;
        }

        private void ExportConfirmationDialog_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (this.ActualHeight > 0 && !focusSet)
            {
                focusSet = true;
                // Dispatched at Render priority so focus is applied after layout, and focusSet
                // keeps later resizes from moving focus again.
                DispatchHelper.DispatchIfNeededAsync(this, () => Keyboard.Focus(NoButton), System.Windows.Threading.DispatcherPriority.Render);
            }

            // Zero height marks the dialog as hidden, so the next showing focuses No again.
            if (this.ActualHeight == 0)
            {
                focusSet = false;
            }
        }
    }
}
