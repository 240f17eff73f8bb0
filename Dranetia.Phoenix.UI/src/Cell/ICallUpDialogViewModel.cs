/*
 * Declares what a call-up dialog view model exposes to its view: a camera list that can be
 * filtered and selected, async checks on monitor numbers, and relay commands with string arguments
 * for jumping to a time, going to a preset or assigning a data source.
 */
using Dranetia.Serenity.Interfaces;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Components.ComboBoxes;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Defines a ViewModel to support intelli-view and call-up for cells.
    /// </summary>
    public interface ICallUpDialogViewModel
    {
        void UpdateRefreshRate();
        /// <summary>
        /// cellIndex is optional, and callers that pass only a monitor number leave it null.
        /// </summary>
        Task<bool> MonitorExists(int monitorNumber, int? cellIndex = null);
        Task<bool> CanEditMonitor(int monitorNumber);

        bool ShowSystemNames { get; }
        bool HasRecordings { get; }
        bool IsPresetAvailable { get; }
        ObservableCollection<ISerDataSource> CallUpCameras { get; }
        ISerDataSource SelectedCallUpCamera { get; set; }
        string CallUpCameraFilterText { get; set; }
        /// <summary>
        /// Takes an object rather than an ISerDataSource, so an implementation must cast or
        /// type-check each item it is given.
        /// </summary>
        System.Func<object, bool> CallUpCameraFilter { get; }
        GalaSoft.MvvmLight.Command.RelayCommand<ItemSelectedEventArgs> CallUpCameraSelectedCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand<string> CallUpMenuEnterPressedCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand<string> InvalidateDuplicateNumberCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand<string> JumpToTimeCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand<string> GoToPresetCommand { get; }
        GalaSoft.MvvmLight.Command.RelayCommand<string> AssignDataSourceCommand { get; }
    }
}
