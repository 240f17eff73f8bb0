/*
 * Code-behind for the shared display login window, a HighVisibilityDialog whose constructor only
 * loads the content defined in its XAML.
 */
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Util.WindowManager;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.UI.Login.Types;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Interaction logic for SharedDisplayLoginWindow.xaml
    /// </summary>
    public partial class SharedDisplayLoginWindow : HighVisibilityDialog
    {
        public SharedDisplayLoginWindow()
        {
            InitializeComponent();
        }
    }
}
