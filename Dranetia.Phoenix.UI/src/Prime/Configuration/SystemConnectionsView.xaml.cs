/*
 * Hosts the system-connection editor and exposes its password box as a plain object; whenever that
 * box's masking is toggled, keyboard focus is put back into it.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Components.Buttons;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Interaction logic for SystemConnectionsView.xaml
    /// </summary>
    public partial class SystemConnectionsView : UserControl
    {
        public SystemConnectionsView()
        {
            InitializeComponent();
            passwordTextbox.MaskingChanged += PasswordTextbox_MaskingChanged;
        }

        public object GetPasswordControl()
        {
            return passwordTextbox;
        }

        void PasswordTextbox_MaskingChanged()
        {
            passwordTextbox.Focus();   
        }
    }
}
