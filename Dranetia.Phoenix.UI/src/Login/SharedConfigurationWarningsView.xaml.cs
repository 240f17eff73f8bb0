/*
 * Code-behind for a dialog derived from HighVisibilityDialog, whose constructor only loads the
 * XAML markup through InitializeComponent.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.UI.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Login
{
    public partial class SharedConfigurationWarningsView : HighVisibilityDialog
    {

        public SharedConfigurationWarningsView()
        {

            InitializeComponent();

        }
    }
}
