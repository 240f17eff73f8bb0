using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    public partial class ProcessReexportWindow : HighVisibilityDialog
    {
        /// <summary>
        /// Only loads the XAML markup; no further logic is added here.
        /// </summary>
        public ProcessReexportWindow()
        {
            InitializeComponent();
        }
    }
}
