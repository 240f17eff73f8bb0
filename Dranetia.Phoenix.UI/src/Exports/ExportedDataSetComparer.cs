/*
 * Orders exported data set rows for a sortable list view by the field named in SortBy, then flips
 * the sign for descending order.
 */
using System;
using System.ComponentModel;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Custom comparer for the ListView control.  Overridden to work with the <see cref="ExportedDataSetModel"/> class.
    /// </summary>
    public class ExportedDataSetComparer : ListViewCustomComparer<ExportedDataSetModel>
    {
        protected override int CompareObjects(ExportedDataSetModel x, ExportedDataSetModel y)
        {
            try
            {
                int compareResult = 0;
                switch (SortBy)
                {
                    // Unknown or null sort keys fall through to the Name comparison.
                    default:
                    case "Name": compareResult = string.Compare(x.Name, y.Name); break;
                    case "Completed": compareResult = x.Completed.CompareTo(y.Completed); break;
                    case "StatusAndCompleted":
                        compareResult = x.Status.CompareTo(y.Status);
                        // Rows with equal Status are ordered by Completed instead.
                        if (compareResult == 0)
                        {
                            compareResult = x.Completed.CompareTo(y.Completed);
                        }
                        break;
                    case "OwnerFriendlyName": compareResult = string.Compare(x.OwnerFriendlyName, y.OwnerFriendlyName); break;
                    case "Size": compareResult = x.Size.CompareTo(y.Size); break;
                }

                return SortDirection == ListSortDirection.Descending ? -compareResult : compareResult;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
