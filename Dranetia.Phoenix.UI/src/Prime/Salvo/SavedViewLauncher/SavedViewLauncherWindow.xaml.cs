using System;
using System.Windows.Controls;

using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher
{
    /// <summary>
    /// Interaction logic for SavedViewLauncherWindow.xaml
    /// </summary>
    public partial class SavedViewLauncherWindow : DialogWindow
    {
        public SavedViewLauncherWindow()
        {
            // The handler is attached before InitializeComponent so it is in place whenever Loaded
            // fires; software rendering is applied only once the window is loaded.
            Loaded += (s, e) => this.ForceSoftwareRenderingForWindow();

            InitializeComponent();

            infoToolTipText.Text = PhoenixStrings.ForceSavedViewAcceptanceInfoHoverText;
        }

        /// <summary>
        /// Listener for closing of the add destination list drop down
        /// this event will run the launchButton command when the Launch Saved View button is pressed
        /// </summary>
        private void AddDestList_DropDownClosed(object sender, EventArgs e)
        {
            // if the user clicks directly on the launch button, run the launch command so the click is not lost
            if ((System.Windows.Input.Mouse.DirectlyOver as System.Windows.DependencyObject).FindVisualParent<Button>() == launchButton)
            {
                // ExecuteIfCan respects CanExecute, so a click on a disabled launch button still
                // does nothing here.
                launchButton.Command.ExecuteIfCan();
            }
        }
    }
}
