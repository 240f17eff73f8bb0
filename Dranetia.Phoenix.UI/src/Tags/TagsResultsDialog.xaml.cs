/*
 * Code-behind for a dialog window that only loads its XAML-defined content and has no logic of its
 * own.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Tags
{
    public partial class TagsResultsDialog : HighVisibilityDialog
    {
        public TagsResultsDialog()
        {
            InitializeComponent();
        }
    }
}
