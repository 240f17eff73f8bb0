using System.Windows.Controls;

namespace Dranetia.Phoenix.Shared.EventViewer.Views
{
    public partial class EventViewerView : UserControl
    {
        public EventViewerView(EventViewerViewModel viewModel)
        {
            InitializeComponent();
            // The view binds to the view model it is given.
            DataContext = viewModel;
        }
    }
}
