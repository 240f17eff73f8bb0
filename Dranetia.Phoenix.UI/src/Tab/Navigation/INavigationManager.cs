/*
 * Tracks the selected cell and its data source and moves the selection between cells. Selection is
 * set either by index within a tab view model or by tab cell, with optional focus. Left, right, up
 * and down moves take a repeat flag, while NavigateStop takes none. Property changes are raised
 * for bindings.
 */
using System.ComponentModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Navigation
{
    public interface INavigationManager : INotifyPropertyChanged
    {
        SelectedCellModel SelectedCell { get; }

        ISerDataSource SelectedCellSerDataSource { get; }

        bool IsScrollToSelectedCameraEnabled { get; }

        /// <summary>
        /// The cell index is unsigned, so callers cannot pass a negative index.
        /// </summary>
        void SelectCell(uint cellIndex, TabViewModelBase tabViewModel, bool focusCell = false);
        void SelectTabCell(ITabCell cell, bool focusCell = false);

        void NavigateLeft(bool repeat = false);

        void NavigateRight(bool repeat = false);

        void NavigateUp(bool repeat = false);

        void NavigateStop();

        void NavigateDown(bool repeat = false);

        void OnCellViewModelChanged(VideoCellViewModelBase viewModel);

        void UpdateSelectedCellSerDataSource(bool forcePropertyChange = false);
    }
}
