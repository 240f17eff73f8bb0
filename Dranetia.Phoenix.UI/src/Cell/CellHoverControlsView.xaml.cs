/*
 * Ties a cell's bookmark-editing popup to app-wide dialog state. Opening the popup broadcasts
 * DialogEnterMessage(true). Closing it ends bookmark editing on the cell's view model and
 * broadcasts DialogEnterMessage(false), but only when that view model has an EditBookmark.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Messages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class CellHoverControlsView : UserControl
    {
        public CellHoverControlsView()
        {
            InitializeComponent();
        }

        private void EditBookmarkPopup_Opened(object sender, EventArgs e)
        {
            Messenger.Default.Send(new DialogEnterMessage(true));
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            var viewModel = (VideoCellViewModelBase)DataContext;
            if (viewModel != null && viewModel.EditBookmark != null)
            {
                viewModel.EditBookmark.IsEditing = false;
                Messenger.Default.Send(new DialogEnterMessage(false));
            }
        }
    }
}
