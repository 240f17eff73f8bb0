/*
 * Drives a dialog that shows an export's password and name. ShowDialog fills both values, stores
 * the optional copy and OK callbacks, and displays the dialog. Either command runs its callback if
 * one was given and then hides the dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportPasswordDialogViewModel : SeViewModelBase
    {
        private bool _isDisplayed;
        private string _password;
        private string _exportName;

        public ExportPasswordDialogViewModel()
        {
            CopyToClipboardCommand = new RelayCommand(async () => await ExecuteCopyToClipboardCommand());
            OkCommand = new RelayCommand(async () => await ExecuteOkCommand());
        }

        public bool IsDisplayed
        {
            get { return _isDisplayed; }
            set { Set(ref _isDisplayed, value); }
        }

        public string Password
        {
            get { return _password; }
            set { Set(ref _password, value); }
        }
        
        public string ExportName
        {
            get { return _exportName; }
            set { Set(ref _exportName, value); }
        }

        public RelayCommand CopyToClipboardCommand { get; private set; }
        public RelayCommand OkCommand { get; private set; }
        public Func<Task> CopyToClipboardAction { get; private set; }
        public Func<Task> OkAction { get; private set; }
        
        private async Task ExecuteOkCommand()
        {
            if (OkAction != null) {
                await OkAction();
            }

            CloseDialog();
        }
        
        private async Task ExecuteCopyToClipboardCommand()
        {
            // The clipboard is set first, so it already holds the password when the optional
            // callback runs and the dialog closes.
            Clipboard.SetDataObject(Password);

            if (CopyToClipboardAction != null) {
                await CopyToClipboardAction();
            }

            CloseDialog();
        }

        private void CloseDialog()
        {
            // Only hides the dialog; the password and name stay set until the next ShowDialog.
            IsDisplayed = false;
        }

        /// <summary>
        /// Both callbacks default to null, in which case the commands only close the dialog (the
        /// copy command still copies); callbacks from an earlier showing are always replaced.
        /// </summary>
        public void ShowDialog(string password, string exportName, Func<Task> copyToClipboardAction = null, Func<Task> okAction = null)
        {
            Password = password;
            ExportName = exportName;
            CopyToClipboardAction = copyToClipboardAction;
            OkAction = okAction;
            IsDisplayed = true;
        }
    }
}
