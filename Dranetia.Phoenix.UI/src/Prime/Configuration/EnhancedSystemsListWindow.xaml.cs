/*
 * Shows the systems list in a data grid whose first three columns are fixed and whose later
 * columns are built at runtime, one per selected custom field. On load the window starts loading
 * systems from the view model, attaches a property observer so that any change to CustomFieldNames
 * rebuilds those columns, and builds them once right away. A rebuild first syncs the filter list
 * with the field names, then drops every column after the fixed ones, then adds a column for each
 * selected field. On close the observer is detached and DataContext cleared.
 */
using GalaSoft.MvvmLight.Ioc;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Prime.Systems;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Interaction logic for EnhancedSystemsListWindow.xaml
    /// </summary>
    public partial class EnhancedSystemsListWindow : DialogWindow
    {
        private PropertyObserver<SystemsListViewModel> _propertyObserver;       
        /// <summary>
        /// RemoveCustomFieldColumns keeps columns 0 to 2, so the frozen column count resource is 3.
        /// </summary>
        private const int LAST_FIXED_COLUMN_INDEX = 2;
        private const double MIN_COLUMN_WIDTH = 72d;

        public EnhancedSystemsListWindow()
        {
            InitializeComponent();

            Resources.Add("systemListFrozenColumnCount", LAST_FIXED_COLUMN_INDEX + 1);
            Resources.Add("systemListMinColumnWidth", MIN_COLUMN_WIDTH);
            // The name column minimum is twice the others, 144.
            Resources.Add("systemListMinNameColumnWidth", MIN_COLUMN_WIDTH * 2);

            Loaded += SystemListWindow_Loaded;
            Closed += SystemListWindow_Closed;
        }

        private void SystemListWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The load is started without waiting, so the columns built below use whatever
            // CustomFieldNames holds now; later changes reach the grid through the observer.
            ViewModel?.LoadSystemsAsync(false).RunAsync();

            RegisterPropertyObserver();

            UpdateCustomColumns();
        }

        private void SystemListWindow_Closed(object sender, EventArgs e)
        {
            UnregisterPropertyObserver();
            // After this, ViewModel returns null.
            DataContext = null;
        }

        public SystemsListViewModel ViewModel => DataContext as SystemsListViewModel;

        public void CreateCustomFieldColumns()
        {
            // Columns are added in CustomFieldNames order; a field with no filter or an unselected
            // one gets no column.
            foreach (var fieldName in ViewModel.CustomFieldNames)
            {
                var filter = ViewModel.CustomFieldFilters.FirstOrDefault(f => f.Name == fieldName);
                if (filter?.IsSelected == true)
                {
                    // For a field named "Site" the path is SystemCustomFields._custom_columnSite,
                    // also used as the sort path.
                    string bindingPath = "SystemCustomFields._custom_column" + fieldName;
                    systemsDataGrid.Columns.Add(CreateNewColumn(fieldName, bindingPath, 1));
                }
            }
        }

        private DataGridTemplateColumn CreateNewColumn(string header, string bindingPath, double width)
        {
            // Each cell is a CenterTrimmedTextBlock bound to the path, inside a vertically centred
            // Border; width 1 star splits leftover width evenly.
            var textElementFactory = new FrameworkElementFactory(typeof(CenterTrimmedTextBlock));
            textElementFactory.SetValue(CenterTrimmedTextBlock.UntrimmedTextProperty, new Binding(bindingPath));
            textElementFactory.SetValue(CenterTrimmedTextBlock.AddEndBufferProperty, true);

            var borderElementFactory = new FrameworkElementFactory(typeof(System.Windows.Controls.Border));
            borderElementFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            borderElementFactory.AppendChild(textElementFactory);

            var dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = borderElementFactory;

            return new DataGridTemplateColumn
            {
                Header = header,
                CellTemplate = dataTemplate,
                Width = new DataGridLength(width, DataGridLengthUnitType.Star),
                MinWidth = MIN_COLUMN_WIDTH,
                SortMemberPath = bindingPath
            };
        }

        private void UpdateCustomColumns()
        {
            // Filters are synced first so every current name has a filter, and old columns go
            // before new ones are added so none are duplicated.
            UpdateCustomFieldFilters();
            RemoveCustomFieldColumns();
            CreateCustomFieldColumns();
        }

        private void UpdateCustomFieldFilters()
        {
            // Adds a filter for each name that lacks one; the second loop removes filters whose
            // name is no longer listed.
            foreach (var fieldName in ViewModel.CustomFieldNames)
            {
                var filter = ViewModel.CustomFieldFilters.FirstOrDefault(f => f.Name == fieldName);
                if (filter == null)
                {
                    filter = new CustomFieldModel(fieldName);
                    ViewModel.CustomFieldFilters.Add(filter);
                }
            }

            // ToList takes a snapshot so removing items does not change the collection being
            // enumerated.
            foreach (var filterItem in ViewModel.CustomFieldFilters.ToList())
            {
                if (ViewModel.CustomFieldNames.All(cf => cf != filterItem.Name))
                {
                    ViewModel.CustomFieldFilters.Remove(filterItem);
                }
            }
        }

        private void RemoveCustomFieldColumns()
        {
            // Walks backward so each removal leaves the remaining indices unchanged; with 6
            // columns, indices 5, 4 and 3 are removed.
            for (int index = systemsDataGrid.Columns.Count - 1; index > LAST_FIXED_COLUMN_INDEX; index--)
            {
                systemsDataGrid.Columns.RemoveAt(index);
            }
        }

        private void RegisterPropertyObserver()
        {
            var systemsModel = ViewModel;
            // At most one observer is kept, so a repeated Loaded adds no second handler, and
            // nothing is observed without a view model.
            if (_propertyObserver == null && systemsModel != null)
            {
                _propertyObserver = new PropertyObserver<SystemsListViewModel>(systemsModel);
                _propertyObserver.RegisterHandler(vm => vm.CustomFieldNames, vm => UpdateCustomColumns());
            }
        }

        private void UnregisterPropertyObserver()
        {
            if (_propertyObserver != null)
            {
                _propertyObserver.UnregisterHandler(vm => vm.CustomFieldNames);
                // Clearing the field lets a later RegisterPropertyObserver call create a new
                // observer.
                _propertyObserver = null;
            }
        }
    }
}
