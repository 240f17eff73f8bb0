/*
 * Builds the list of cell view models that a tab shows, pairing each cell definition (values[0])
 * with the cell at that definition's index in the cell list (values[1]). The content type of the
 * cell decides which view model the ViewModelLocator supplies. A definition that has no matching
 * cell gets an empty-cell view model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabCellConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The list is created outside the try, so a failure partway through still returns the
            // view models built up to that point.
            List<CellViewModelBase> cellVmList = new List<CellViewModelBase>();
            try
            {
                // The "as" casts give null for values of other types, and the foreach or Count
                // that follows then throws into the catch below.
                IList<ISerCellDefinition> cellDefinitions = values[0] as IList<ISerCellDefinition>;
                IList<ISerCell> cells = values[1] as IList<ISerCell>;

                foreach (var cellDefinition in cellDefinitions)
                {
                    CellViewModelBase cellVM = null;
                    // Example: with 3 cells, a definition with Index 4 gets no cell and falls
                    // through to EmptyCellViewModel. A definition with Index 2 gets cells[2].
                    var cell = cells.Count > cellDefinition.Index ? cells[(int)cellDefinition.Index] : null;
                    // Each view model receives its definition and its cell, which may be null,
                    // under the keys defined on CellViewModelBase.
                    var context = new ViewModelContext(new Dictionary<string, object>{
                        { CellViewModelBase.CellDefinitionKey, cellDefinition},
                        { CellViewModelBase.CellInfoKey, cell}
                    });
                    if (cell != null && cell.ContentType == CellContentType.Content)
                    {
                        cellVM = ViewModelLocator.LocateViewModel<VideoCellViewModel>(context);
                    }
                    else if (cell != null && cell.ContentType == CellContentType.Plugin)
                    {
                        cellVM = ViewModelLocator.LocateViewModel<PluginCellViewModel>(context);
                    }
                    else if (cell != null && cell.ContentType == CellContentType.Overlay)
                    {
                        cellVM = ViewModelLocator.LocateViewModel<OverlayPluginCellViewModel>(context);
                    }
                    else
                    {
                        // A null cell, or any content type not listed above, gets an empty cell.
                        cellVM = ViewModelLocator.LocateViewModel<EmptyCellViewModel>(context);
                    }
                    cellVmList.Add(cellVM);
                }
            }
            catch (Exception e) 
            {
                // Any exception is logged only at debug level, and the caller gets whatever list
                // was built before the failure.
                Log.DebugException(e);
            }

            return cellVmList;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
