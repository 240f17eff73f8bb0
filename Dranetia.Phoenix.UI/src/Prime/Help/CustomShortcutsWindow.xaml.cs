/*
 * Dialog window code-behind whose constructor only loads the XAML-defined layout; everything else
 * comes from the markup and the DialogWindow base.
 */
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Prime.Help
{
    /// <summary>
    /// Interaction logic for CustomShortcutsWindow.xaml
    /// </summary>
    public partial class CustomShortcutsWindow : DialogWindow
    {
        public CustomShortcutsWindow()
        {
            InitializeComponent();
        }
    }
}
