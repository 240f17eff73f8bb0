/*
 * Drives a rename dialog: ShowDialog stores the current name and the cancel and save callbacks,
 * then shows the dialog, and each command runs its matching callback before hiding it. Save is
 * blocked while NewName fails its required, non-empty check. NewName is reset between showings so
 * each opening starts blank.
 */
using System;
using GalaSoft.MvvmLight.Command;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportEditDialogViewModel : SeViewModelBase
    {
        private bool _isDisplayed;
        private string _currentName;
        private string _newName;
        /// <summary>
        /// Passed to Set for NewName; turned off only briefly in ShowDialog so an empty value can
        /// be assigned without raising the required error.
        /// </summary>
        private bool _doValidation = true;

        public ExportEditDialogViewModel()
        {
            CancelCommand = new RelayCommand(async () => await ExecuteCancelCommand());
            SaveCommand = new RelayCommand(async () => await ExecuteSaveCommand());
        }

        public bool IsDisplayed
        {
            get { return _isDisplayed; }
            set { Set(ref _isDisplayed, value); }
        }

        public string CurrentName
        {
            get { return _currentName; }
            set { Set(ref _currentName, value); }
        }

        [Required(AllowEmptyStrings = false, ErrorMessage = "Export name is required")]
        public string NewName
        {
            get { return _newName; }
            set { Set(ref _newName, value, _doValidation); }
        }

        public RelayCommand CancelCommand { get; private set; }
        public RelayCommand SaveCommand { get; private set; }
        public Func<Task> CancelAction { get; private set; }
        public Func<string, Task> SaveAction { get; private set; }

        private async Task ExecuteSaveCommand()
        {
            // ShowDialog assigned the empty name with validation off, so it is checked here; an
            // empty or null name leaves the dialog open and SaveAction is not called.
            ValidateProperty(() => NewName, NewName);
            if (HasErrors) {
                return;
            }

            if (SaveAction != null) {
                await SaveAction(NewName);
            }

            CloseDialog();
        }

        private async Task ExecuteCancelCommand()
        {
            if (CancelAction != null) {
                await CancelAction();
            }

            CloseDialog();
        }

        private void CloseDialog()
        {
            IsDisplayed = false;

            // Need to clear this field to make sure UI gets updated.
            NewName = ".";
        }

        public void ShowDialog(string currentName, Func<Task> cancelAction, Func<string, Task> saveAction)
        {
            // After a close NewName is ".", which passes the required rule when set; here it is
            // non-empty, so it is cleared with validation suspended, while a null or empty name is
            // left alone.
            if (!string.IsNullOrEmpty(NewName)) {

                // Before we can set a property that has a Required validation as an empty string,
                // we need to disable validation, because setting a property will validate it.
                _doValidation = false;
                NewName = string.Empty;
                _doValidation = true;
            }

            CurrentName = currentName;
            CancelAction = cancelAction;
            SaveAction = saveAction;
            IsDisplayed = true;
        }
    }
}
