/*
 * View for a cell with no content. It cannot go full screen and uses its data-source assignment
 * container for call-up dialogs. It is registered as a drag source only while it is loaded.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    using System.Windows;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.UI.Tab;
    using Dranetia.Phoenix.UI.Util.DragDrop;

    /// <summary>
    /// Interaction logic for EmptyCellView.xaml
    /// </summary>
    public partial class EmptyCellView : CellViewBase
    {
        public EmptyCellView()
        {
            this.InitializeComponent();

            this.CanGoFullScreen = false;
            this.CellCallUpDialogContainer = this.assignDataSourceContainer;
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            DragHelper.SetIsDragSource(this, true);
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            base.OnUnloaded(sender, e);

            // Clearing the drag-source flag on unload pairs with the registration made in
            // OnLoaded.
            DragHelper.SetIsDragSource(this, false);
        }
    }
}
