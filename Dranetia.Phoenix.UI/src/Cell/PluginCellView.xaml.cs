/*
 * Code-behind for a plugin cell whose data context is expected to be a PluginCellViewModel; it
 * hosts a local window and lets callers move the plugin into or out of that window.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    using Dranetia.Phoenix.Common.Extensions;
    using System.Windows;
    using Dranetia.Phoenix.UI.Cell;
    using Dranetia.Phoenix.UI.Tab;

    public partial class PluginCellView : CellViewBase
    {
        #region constructor
        public PluginCellView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region properties

        private PluginCellViewModel ViewModel {
            get
            {
                return this.DataContext as PluginCellViewModel;
            }
        }
        #endregion

        #region overrides
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.localWindow.WindowHandle = this.localWindow.WindowHandle;
            base.OnLoaded(sender, e);
        }
        #endregion

        #region methods

        public void ChangeSourceVisibility(bool isVisible)
        {
            // Hiding passes handle 0 instead of the local window's handle; the switch is started
            // with RunAsync, not awaited, and is skipped when there is no matching view model or
            // plugin.
            var layer = isVisible ? this.localWindow.WindowHandle : 0;
            this.ViewModel?.Plugin?.SwitchWindow(layer).RunAsync();
        }
        #endregion      
    }
}
