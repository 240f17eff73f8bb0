/*
 * View model for the add-new-clip dialog, holding the header and description text shown to the
 * user. The close command closes a window it is handed directly. With no window it raises
 * CloseRequested instead, which AddNewClipDialog watches through its binding to close itself.
 */
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    public class AddNewClipDialogViewModel : SeViewModelBase
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private bool _closeRequested;
        private string _description;
        private string _header;

        public AddNewClipDialogViewModel(IGlobalWindowManager globalWindowManager, string header, string description)
        {
            _globalWindowManager = globalWindowManager;
            Header = header;
            Description = description;

            // The command takes the target window as its parameter, which may be null.
            this.CloseDialogCommand = new RelayCommand<Window>(this.ExecuteCloseDialogCommand);
        }

        public RelayCommand<Window> CloseDialogCommand { get; private set; }

        /// <summary>
        /// Gets or sets the CloseRequested.
        /// </summary>  
        public bool CloseRequested
        {
            get { return _closeRequested; }
            set { Set(ref _closeRequested, value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { Set(ref _description, value); }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { Set(ref _header, value); }
        }

        /// <summary>
        /// Executes the CloseDialogCommand.
        /// </summary>
        private void ExecuteCloseDialogCommand(Window window)
        {
            // Logs the window title, or an empty string when no window was passed.
            Log.Debug(window?.Title ?? "");
            // A window passed as the command parameter is closed directly and CloseRequested is
            // left untouched.
            if (window != null)
            {
                window.Close();
            }
            else
            {
                // Without a window, the dialog's one-way binding on DataContext.CloseRequested
                // picks this change up and its callback closes the dialog.
                CloseRequested = true;
            }
        }
    }
}
