using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Dialog for user to enter a new preset name, Cancel the save and select
    /// if it needs been saved globaly or be saved only for the current user.
    /// </summary>
    /// <seealso cref="Dranetia.Phoenix.Common.Dialogs.HighVisibilityDialog" />
    public partial class SavePresetWindow : HighVisibilityDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SavePresetWindow"/> class.
        /// </summary>
        public SavePresetWindow()
        {
            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a string gives null, which falls to the workspace wording.
            string selectedContent = (sender as ComboBox).SelectedItem as string;

            // The global-save checkbox wording follows the chosen kind: the tab text for Tab, the
            // workspace text for anything else.
            if (selectedContent == PhoenixStrings.Tab)
            {
                cbGlobalViewCheckBox.Content = PhoenixStrings.GlobalSaveTabCheckBox;
            }
            else if (selectedContent == PhoenixStrings.Workspace)
            {
                cbGlobalViewCheckBox.Content = PhoenixStrings.GlobalSaveWorkspaceCheckBox;
            }
            else
            {
                cbGlobalViewCheckBox.Content = PhoenixStrings.GlobalSaveWorkspaceCheckBox;
            }

        }
    }
}
