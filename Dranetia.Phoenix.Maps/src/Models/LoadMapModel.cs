/*
 * View model for a map-picking popup that turns the user's choice into an awaitable task. Each
 * ShowSelectMapPopup call makes the popup visible and replaces the TaskCompletionSource. The
 * select command completes that task with the current selection, and the cancel command cancels
 * it; both hide the popup.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Maps.Models
{
    public class LoadMapModel : NotifyPropertyChangedBase
    {
        private bool _isVisible;
        private ISerDrawing _selectedMap;

        private TaskCompletionSource<ISerDrawing> _selectMapTaskSource;

        public LoadMapModel(IEnumerable<ISerDrawing> maps)
        {
            // A source is created here as well because the popup starts visible, so the commands
            // have a task to complete even before ShowSelectMapPopup is called.
            _selectMapTaskSource = new TaskCompletionSource<ISerDrawing>();

            Maps = new ObservableCollection<ISerDrawing>(maps);
            // Preselects the first map, or null when the list is empty; selecting then completes
            // the task with null.
            SelectedMap = Maps.FirstOrDefault();
            SelectMapCommand = new RelayCommand(ExecuteSelectMapCommand);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);

            IsVisible = true;
        }

        public RelayCommand SelectMapCommand { get; }
        public RelayCommand CancelCommand { get; }
        public ISerDrawing SelectedMap
        {
            get { return _selectedMap; }
            set { Set(ref _selectedMap, value, nameof(SelectedMap)); }
        }

        public ObservableCollection<ISerDrawing> Maps { get; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value, nameof(IsVisible)); }
        }

        public Task<ISerDrawing> ShowSelectMapPopup()
        {
            IsVisible = true;
            _selectMapTaskSource = new TaskCompletionSource<ISerDrawing>();
            return _selectMapTaskSource.Task;
        }

        private void ExecuteCancelCommand()
        {
            IsVisible = false;
            // TrySet is used so a second click on either command, after the task has completed,
            // does nothing instead of throwing. Awaiting a cancelled task throws
            // TaskCanceledException.
            _selectMapTaskSource.TrySetCanceled();
        }

        private void ExecuteSelectMapCommand()
        {
            IsVisible = false;
            _selectMapTaskSource.TrySetResult(SelectedMap);
        }
    }
}
