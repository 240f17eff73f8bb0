/*
 * Backs the dialog for adding or renaming a custom field name. The name setter rejects text that
 * fails the pattern and reports it through ErrorText, which keeps SaveCommand disabled. Saving
 * re-validates the name against every site's custom fields and the fields being edited, then sets
 * DialogResult and closes the dialog. The window reads DialogResult while closing, so it must be
 * set before Close is called.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Dranetia.Phoenix.UI.ViewModel;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Text.RegularExpressions;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public class AddCustomFieldWindowViewModel : SeViewModelBase
    {
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Needs a word character or hyphen first, then any of those or spaces: "Rack 7" and
        /// "cam-2" pass, " Rack" and "Rack!" fail.
        /// </summary>
        private readonly Regex validName = new Regex("^[\\w-]+[\\w- ]*$");

        public AddCustomFieldWindowViewModel(ILoginManager loginManager)
        {
            _loginManager = loginManager;
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand, CanExecuteSaveCommand);
        }

        private bool CanExecuteSaveCommand(ICloseable dialog)
        {
            // Save stays disabled while ErrorText holds a message from the setter or from
            // ValidateName.
            return NewCustomFieldName.HasValue() && string.IsNullOrEmpty(ErrorText);
        }

        private void ExecuteCancelCommand(ICloseable dialog)
        {
            if (dialog != null)
            {
                dialog.Close();
            }
        }

        private void ExecuteSaveCommand(ICloseable dialog)
        {
            // ValidateName clears ErrorText first, so only the checks of this run decide whether
            // the dialog closes.
            ValidateName();

            if (string.IsNullOrEmpty(ErrorText))
            {
                DialogResult = true;

                if (dialog != null)
                {
                    dialog.Close();
                }
            }
        }

        private ObservableCollection<CustomFieldModel> _currentCustomFields = new ObservableCollection<CustomFieldModel>();
        public ObservableCollection<CustomFieldModel> CurrentCustomFields
        {
            get { return _currentCustomFields; }
            set { Set(ref _currentCustomFields, value); }
        }

        private string _errorText;
        public string ErrorText
        {
            get { return _errorText; }
            set { Set(ref _errorText, value); }
        }

        public bool IsEditMode
        {
            get { return !string.IsNullOrEmpty(_selectedFieldName); }
        }

        private string _newCustomFieldName = string.Empty;
        public string NewCustomFieldName
        {
            get { return _newCustomFieldName; }
            set
            {
                // Empty or whitespace-only text skips the pattern and is stored; non-matching text
                // is not stored, so the previous name remains while the error shows.
                if (!string.IsNullOrWhiteSpace(value) && !validName.IsMatch(value))
                {
                    ErrorText = PhoenixStrings.CustomFieldNameInvalidInputError;
                    return;
                }

                Set(ref _newCustomFieldName, value);
                ErrorText = string.Empty;
            }
        }

        private string _selectedFieldName;
        public string SelectedFieldName
        {
            get { return _selectedFieldName; }
            set
            {
                Set(ref _selectedFieldName, value);
                // IsEditMode is computed from the selected name, so its change has to be raised
                // here.
                NotifyPropertyChanged(() => IsEditMode);
            }
        }

        public RelayCommand<ICloseable> CancelCommand { get; }
        public RelayCommand<ICloseable> SaveCommand { get; }

        /// <summary>
        /// Starts as false, so closing through Cancel reports no save.
        /// </summary>
        public Nullable<bool> DialogResult { get; set; } = false;

        private void ValidateName()
        {
            ErrorText = string.Empty;

            if (string.IsNullOrEmpty(NewCustomFieldName))
            {
                ErrorText = PhoenixStrings.NameEmptyFieldValidation;
                return;
            }

            // When renaming, keeping the same name (ignoring case and surrounding spaces) is
            // accepted at once and skips the duplicate checks below.
            if (!string.IsNullOrEmpty(SelectedFieldName) && string.Equals(NewCustomFieldName.Trim(), SelectedFieldName.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            foreach (var site in _loginManager.ConfigurationModel.Sites)
            {
                // Both sides are trimmed and case is ignored, so "rack 7 " clashes with "Rack 7";
                // null fields or null names are skipped.
                if (site.CustomFields.Any(field => field?.Name != null && field.Name.Trim().Equals(NewCustomFieldName.Trim(), StringComparison.OrdinalIgnoreCase)))
                {
                    ErrorText = PhoenixStrings.CustomFieldExistingNameError;
                    return;
                }
            }

            if (CurrentCustomFields.Any(field => field?.Name != null && field.Name.Trim().Equals(NewCustomFieldName.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                ErrorText = PhoenixStrings.CustomFieldExistingNameError;
                return;
            }

            // Storing the trimmed name goes back through the setter, which re-checks the pattern
            // and clears ErrorText.
            NewCustomFieldName = NewCustomFieldName.Trim();
        }
    }
}
