using CommonServiceLocator;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Keeps track of save-as operation for tab headers
    /// </summary>
    class TabSaveAsHandler
    {
        /// <summary>
        /// The window manager is taken from the service locator at construction.
        /// </summary>
        private readonly IGlobalWindowManager _globalWindowManager;
        private TabWindow _parentWindow;

        /// <summary>
        /// Listens to TabViewModel saveas messages
        /// </summary>
        public TabSaveAsHandler()
        {
            _globalWindowManager = ServiceLocator.Current.GetInstance<IGlobalWindowManager>();
        }

        /// <summary>
        /// Saveas view model
        /// </summary>
        private TabViewModel TabViewModel { get; set; }

        /// <summary>
        /// Set view model
        /// </summary>
        /// <param name="tabViewModel"></param>
        /// <param name="parentWindow"></param>
        public void SetViewModel(TabViewModel tabViewModel, TabWindow parentWindow)
        {
            // Reset detaches the previous view model's handler first, so only one view model
            // raises save-as here.
            Reset();
            _parentWindow = parentWindow;
            TabViewModel = tabViewModel;

            if (TabViewModel == null)
            {
                return;
            }
            // Removing before adding keeps the handler attached at most once.
            TabViewModel.TabSaveAs -= TabViewModel_TabSaveAs;

            TabViewModel.TabSaveAs += TabViewModel_TabSaveAs;
        }

        /// <summary>
        /// Reset viewmodel
        /// </summary>
        public void Reset()
        {
            if (TabViewModel != null)
            {
                TabViewModel.TabSaveAs -= TabViewModel_TabSaveAs;
            }

            // Clearing both references drops the hold on the view model and window after unload.
            TabViewModel = null;
            _parentWindow = null;
        }

        /// <summary>
        /// tab save as
        /// </summary>
        private void TabViewModel_TabSaveAs(object sender, Dranetia.Phoenix.Common.Events.EventArgs<TabSaveAsWindowViewModel> e)
        {
            // The dialog is shown with the window captured at the last SetViewModel call, which
            // may be null.
            _globalWindowManager.ShowTabSaveAsWindow(e.Parameter, _parentWindow);
        }
    }
}
