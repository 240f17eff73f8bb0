/*
 * Code-behind for the workspace edit window: when the window loads, and whenever the view model
 * asks through IWorkspaceEditWindow, it selects all text in the name box and focuses it.
 */
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public partial class WorkspaceEditWindow : IWorkspaceEditWindow
    {
        public WorkspaceEditWindow()
        {
            InitializeComponent();
            Loaded += WorkspaceEditWindow_Loaded;
        }

        private void WorkspaceEditWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            FocusNameField();
        }

        public void FocusNameField()
        {
            nameTextBox.SelectAll();
            nameTextBox.Focus();
        }
    }
}
