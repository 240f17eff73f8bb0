using System;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    ///     implementation of <see cref="ITabCell" />
    /// </summary>
    public class TabCell : ITabCell
    {
        /// <summary>
        ///     create the tab cell
        /// </summary>
        /// <param name="tbv"><see cref="TabViewModelBase" /> that owns the cell</param>
        /// <param name="cellIndex">the index of the cell</param>
        public TabCell(TabViewModelBase tbv, int cellIndex)
        {
            // Held weakly, so a cell does not keep its tab view model alive; once that view model
            // is collected, TabViewModel returns null.
            _tabViewModel = new WeakReference<TabViewModelBase>(tbv);
            _index = cellIndex;
        }

        /// <summary>
        ///     <see cref="ITabCell.TabViewModel" />
        /// </summary>
        public TabViewModelBase TabViewModel
        {
            get
            {
                _tabViewModel.TryGetTarget(out var tabViewModel);
                // Null when the tab view model has been garbage collected; callers must check.
                return tabViewModel;
            }
        }

        /// <summary>
        ///     <see cref="ITabCell.Id" />
        /// </summary>
        public int Id => Index;

        /// <summary>
        ///     <see cref="ITabCell.Index" />
        /// </summary>
        public int Index => _index;

        /// <summary>
        ///     backing for <see cref="TabViewModel" />
        /// </summary>
        private readonly WeakReference<TabViewModelBase> _tabViewModel;

        /// <summary>
        ///     backing for <see cref="Index" />
        /// </summary>
        private readonly int _index;
    }
}
