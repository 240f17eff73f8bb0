/*
 * Code-behind for the system-list import dialog; constructing it only loads its XAML-defined
 * content and adds no logic beyond the HighVisibilityDialog base.
 */
using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Interaction logic for ImportSystemListWindow.xaml
    /// </summary>
    public partial class ImportSystemListWindow : HighVisibilityDialog
    {
        public ImportSystemListWindow()
        {
            InitializeComponent();
        }
    }
}
