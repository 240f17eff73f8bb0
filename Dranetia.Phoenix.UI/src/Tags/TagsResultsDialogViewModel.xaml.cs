/*
 * Holds the results of a tag operation for a dialog: the tag name and the lists of systems where
 * the tag was created, already existed, or permission was missing, each raising change
 * notification through Set. The Cancel and Proceed commands record the user's choice in Proceed
 * and close the ICloseable passed as their parameter.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.ViewModel;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Tags
{
    public class TagsResultsDialogViewModel : SeViewModelBase
    {
        private IList<string> _noPermissionSystems;

        private string _tagName;

        private IList<string> _tagCreatedSystems;

        private IList<string> _tagExistsSystems;

        private bool _showTagAlreadyExistsSystems;

        public TagsResultsDialogViewModel(string tagName)
        {
            this.TagName = tagName;

            this.CancelCommand = new RelayCommand<ICloseable>(this.ExecuteCancelCommand);

            this.ProceedCommand = new RelayCommand<ICloseable>(this.ExecuteProceedCommand);
        }

        public RelayCommand<ICloseable> CancelCommand { get; private set; }

        public RelayCommand<ICloseable> ProceedCommand { get; private set; }

        public IList<string> NoPermissionSystems
        {
            get { return _noPermissionSystems; }
            set { this.Set(ref _noPermissionSystems, value); }
        }

        public string TagName
        {
            get { return _tagName; }
            set { this.Set(ref _tagName, value); }
        }

        public IList<string> TagCreatedSystems
        {
            get { return _tagCreatedSystems; }
            set { this.Set(ref _tagCreatedSystems, value); }
        }

        public IList<string> TagExistsSystems
        {
            get { return _tagExistsSystems; }
            set { this.Set(ref _tagExistsSystems, value); }
        }

        public bool ShowTagAlreadyExistsSystems
        {
            get { return _showTagAlreadyExistsSystems; }
            set { this.Set(ref _showTagAlreadyExistsSystems, value); }
        }

        /// <summary>
        /// Stays false unless ProceedCommand runs, so a dialog closed by other means reads as not
        /// proceeding.
        /// </summary>
        public bool Proceed { get; private set; }

        private void ExecuteCancelCommand(ICloseable closeable)
        {
            // Proceed is set before Close so its value is already final when the dialog closes.
            this.Proceed = false;

            // A null parameter still records the choice but leaves the dialog open.
            if (closeable != null)
            {
                closeable.Close();
            }
        }

        private void ExecuteProceedCommand(ICloseable closeable)
        {
            this.Proceed = true;

            if (closeable != null)
            {
                closeable.Close();
            }
        }
    }
}
