using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Model;
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Interaction logic for EditDataSourceDialog.xaml
    /// </summary>
    public partial class EditDataSourceDialog : HighVisibilityDialog
    {
        // Using a DependencyProperty as the backing store for DataSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register(
                "DataSource",
                typeof(DataSourceModel),
                typeof(EditDataSourceDialog),
                new FrameworkPropertyMetadata(DataSourcePropertyChanged));

        /// <summary>
        /// Dialog for renaming a data source through its view model.
        /// </summary>
        public EditDataSourceDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pushes the bound source to the view model; if the data context is not set yet the value
        /// is not passed on.
        /// </summary>
        private void DataSourcePropertyChanged()
        {
            var vm = DataContext as EditDataSourceDialogViewModel;
            if (vm != null)
            {
                vm.SourceDataSource = DataSource;
            }
        }

        private static void DataSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EditDataSourceDialog)?.DataSourcePropertyChanged();
        }

        public IxmeriaDataSourceModel DataSource
        {
            // Stored as DataSourceModel but read as IxmeriaDataSourceModel, so only that subtype may
            // be assigned.
            get => (IxmeriaDataSourceModel)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// Focuses the name box on load so typing starts at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            nameTextBox.Focus();
        }
    }
}
