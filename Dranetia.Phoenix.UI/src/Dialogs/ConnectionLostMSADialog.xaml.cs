/*
 * High-visibility dialog whose code-behind only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;

using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for ConnectionLostMSADialog.xaml
    /// </summary>
    public partial class ConnectionLostMSADialog : HighVisibilityDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ConnectionLostMSADialog()
        {
            InitializeComponent();
        }
    }
}
