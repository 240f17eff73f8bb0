/*
 * Code-behind for the system limit warning dialog; it only builds the XAML content on top of
 * HighVisibilityDialog.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.Systems {
    /// <summary>
    /// Interaction logic for SystemLimitWarningWindow.xaml
    /// </summary>
    public partial class SystemLimitWarningWindow : Common.Dialogs.HighVisibilityDialog {
        public SystemLimitWarningWindow() {
            InitializeComponent();
        }
    }
}
