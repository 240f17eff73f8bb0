/*
 * Code-behind for the plugins view; after the base template is applied it applies the
 * MissionControl theme to the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    public partial class PluginsView : UserControl
    {
        public PluginsView()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.ApplyMissionControlTheme();
        }
    }
}
