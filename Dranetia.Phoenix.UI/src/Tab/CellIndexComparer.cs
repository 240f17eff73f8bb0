/*
 * Orders cell view models by the Index of their CellDefinition, for both generic and non-generic
 * sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Tab
{
    public class CellIndexComparer : IComparer, IComparer<CellViewModelBase>
    {
        public int Compare(object x, object y)
        {
            return Compare(x as CellViewModelBase, y as CellViewModelBase);
        }

        public int Compare(CellViewModelBase x, CellViewModelBase y)
        {
            var cellA = x?.CellDefinition;
            var cellB = y?.CellDefinition;

            // A null model, a null CellDefinition or a non-model object (the as cast yields null)
            // compares as equal; indexes 3 and 1 give 1.
            if (cellA == null || cellB == null || (cellA.Index == cellB.Index))
            {
                return 0;
            }

            return cellA.Index > cellB.Index ? 1 : -1;
        }
    }
}
