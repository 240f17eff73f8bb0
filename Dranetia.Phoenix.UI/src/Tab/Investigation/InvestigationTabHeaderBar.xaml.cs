/*
 * Keeps a TabSaveAsHandler paired with the header bar's current InvestigationTabViewModel and its
 * enclosing TabWindow. The handler is created once in the constructor. It is given the view model
 * and window on Loaded and again on every DataContext change, and it is reset on Unloaded.
 */
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Ioc;

using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Interaction logic for InvestigationTabHeaderBar.xaml
    /// </summary>
    public partial class InvestigationTabHeaderBar : UserControl
    {
        private readonly TabSaveAsHandler _saveAsHandler;
        /// <summary>
        /// Stays null until the first Loaded event, so a DataContext change that comes before
        /// loading hands the handler a null window.
        /// </summary>
        private TabWindow _parentWindow;

        public InvestigationTabHeaderBar()
        {
            InitializeComponent();

            _saveAsHandler = new TabSaveAsHandler();

            this.Loaded += this.InvestigationTabHeaderBar_Loaded;
            this.Unloaded += this.InvestigationTabHeaderBar_Unloaded;
            this.DataContextChanged += this.InvestigationTabHeaderBar_DataContextChanged;
        }

        /// <summary>
        /// Null when the DataContext is not an InvestigationTabViewModel.
        /// </summary>
        public InvestigationTabViewModel ViewModel => this.DataContext as InvestigationTabViewModel;

        private void InvestigationTabHeaderBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Looks up the enclosing TabWindow in the visual tree, which is only available once
            // the control has loaded.
            _parentWindow = this.FindVisualParent<TabWindow>();
            _saveAsHandler.SetViewModel(this.ViewModel, _parentWindow);
        }

        private void InvestigationTabHeaderBar_Unloaded(object sender, RoutedEventArgs e)
        {
            _saveAsHandler.Reset();
        }

        private void InvestigationTabHeaderBar_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Passes the last window found on Loaded, because a DataContext change does not search
            // the visual tree again.
            _saveAsHandler.SetViewModel(this.ViewModel, _parentWindow);
        }
    }
}
