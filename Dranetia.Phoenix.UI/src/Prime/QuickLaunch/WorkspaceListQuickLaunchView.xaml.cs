/*
 * Code-behind for the workspace list quick launch view. Each time the view becomes visible, it
 * focuses and selects the filter text box, and it applies the MissionControl theme after its
 * template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    /// <summary>
    /// Interaction logic for WorkspaceListQuickLaunchView.xaml
    /// </summary>
    public partial class WorkspaceListQuickLaunchView : UserControl
    {
        public WorkspaceListQuickLaunchView()
        {
            InitializeComponent();
            IsVisibleChanged += UserControl_IsVisibleChanged;
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the view also raises the event, but only becoming visible acts on it.
            // SelectAll makes typing replace the previous filter text.
            if (IsVisible)
            {
                FilterTextBox.DispatcherFocus(this.Dispatcher);
                FilterTextBox.SelectAll();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.ApplyMissionControlTheme();
        }
    }
}
