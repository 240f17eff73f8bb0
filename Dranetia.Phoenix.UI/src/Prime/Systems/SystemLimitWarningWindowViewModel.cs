/*
 * Backs a dialog where the user picks connected systems to disconnect so the count falls below
 * SystemsListViewModel.SYSTEM_CONNECTION_LIMIT. ConnectedSystems is assigned from outside, and
 * LoadedCommand then wraps it in a name-sorted default view. ToggleSystemCommand keeps
 * DisconnectSystemIdList in step with the checkboxes. OkCommand is enabled only while the
 * remaining count is under the limit and closes the dialog with a true result. CancelCommand
 * closes it with false, and the ID list stays available for whoever reads the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.Systems {

    public class SystemLimitWarningWindowViewModel : SeViewModelBase {

        private ObservableCollection<SystemModel> _connectedSystems =
            new ObservableCollection<SystemModel>();

        private CollectionView _connectedSystemsView;

        private List<string> _disconnectSystemIdList = new List<string>();

        public SystemLimitWarningWindowViewModel() {
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            LoadedCommand = new RelayCommand(ExecuteLoadedCommand);
            OkCommand = new RelayCommand<ICloseable>(ExecuteOkCommand, CanExecuteOkCommand);
            ToggleSystemCommand = new RelayCommand<object>(ExecuteToggleSystemCommand);
        }

        private bool CanExecuteOkCommand(ICloseable dialog) {
            // Remaining systems must be strictly below the limit. With a limit of 5, 6 connected
            // and 1 marked leaves 5, which is not below 5, so OK stays disabled until a second
            // system is marked and 4 remain.
            return ConnectedSystems.Count - DisconnectSystemIdList.Count < SystemsListViewModel.SYSTEM_CONNECTION_LIMIT;
        }

        public RelayCommand<ICloseable> CancelCommand { get; }

        public ObservableCollection<SystemModel> ConnectedSystems {
            get { return _connectedSystems; }
            set {
                Set(ref _connectedSystems, value);
            }
        }

        public CollectionView ConnectedSystemsView {
            get { return _connectedSystemsView; }
            private set {
                Set(ref _connectedSystemsView, value);
            }
        }

        public List<string> DisconnectSystemIdList {
            get { return _disconnectSystemIdList; }
            set {
                Set(ref _disconnectSystemIdList, value);
            }
        }

        public RelayCommand LoadedCommand { get; }

        public RelayCommand<ICloseable> OkCommand { get; }

        public RelayCommand<object> ToggleSystemCommand { get; }

        private void ExecuteCancelCommand(ICloseable dialog) {
            dialog.DialogResult = false;
            dialog.Close();
        }

        private void ExecuteLoadedCommand() {
            // GetDefaultView returns the view shared by every binding to this collection, so the
            // Name sort applies to all of them. This must run after ConnectedSystems is assigned,
            // because a later replacement of the collection would not be sorted or referenced by
            // this view.
            ConnectedSystemsView = (CollectionView)CollectionViewSource.GetDefaultView(ConnectedSystems);
            ConnectedSystemsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            ConnectedSystemsView.Refresh();
        }

        private void ExecuteOkCommand(ICloseable dialog) {
            dialog.DialogResult = true;
            dialog.Close();
        }

        public void ExecuteToggleSystemCommand(object parameters) {
            // Expects an object array of exactly two items: the SystemModel and the checkbox's
            // bool state. Anything else, including a null system or a non-bool state, is silently
            // ignored.
            if (parameters == null || !parameters.GetType().IsArray) {
                return;
            }
            var valuesArray = (Object[])parameters;
            if (valuesArray.Length != 2) {
                // System model and check state was not passed as a parameter, return.
                return;
            }
            var system = valuesArray[0] as SystemModel;
            var checkValue = valuesArray[1] as bool?;

            if (system == null || !checkValue.HasValue) {
                return;
            }
            // Checked means keep the system, so its ID is removed from the list. Unchecked means
            // disconnect it, so its ID is added.
            if (checkValue.Value) {
                DisconnectSystemIdList.Remove(system.SystemId);
            }
            else {
                DisconnectSystemIdList.Add(system.SystemId);
            }
        }
    }
}
