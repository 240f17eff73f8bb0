using System.Collections.Generic;
using System.Windows.Input;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// The warning shown when the shared (master) systems list cannot be read: its texts, up to two
    /// buttons with their commands, and the files that were missing or corrupt.
    /// </summary>
    public class MasterListWarningsModel : SeObservableObject
    {
        private string _warningLabel;
        private string _warningMessage;
        private string _button1Label;
        private string _button2Label;
        private ICommand _button1Action;
        private ICommand _button2Action;
        private IList<string> _missingOrCorruptFiles;

        public string WarningLabel
        {
            get => _warningLabel;
            set => Set(nameof(WarningLabel), ref _warningLabel, value);
        }

        public string WarningMessage
        {
            get => _warningMessage;
            set => Set(nameof(WarningMessage), ref _warningMessage, value);
        }

        public string Button1Label
        {
            get => _button1Label;
            set => Set(nameof(Button1Label), ref _button1Label, value);
        }

        public ICommand Button1Action
        {
            get => _button1Action;
            set => Set(nameof(Button1Action), ref _button1Action, value);
        }

        public string Button2Label
        {
            get => _button2Label;
            set => Set(nameof(Button2Label), ref _button2Label, value);
        }

        public ICommand Button2Action
        {
            get => _button2Action;
            set => Set(nameof(Button2Action), ref _button2Action, value);
        }

        public IList<string> MissingOrCorruptFiles
        {
            get => _missingOrCorruptFiles;
            set => Set(nameof(MissingOrCorruptFiles), ref _missingOrCorruptFiles, value);
        }

        /// <summary>
        /// Empties every text, button and file list, so no warning shows.
        /// </summary>
        public void Clear()
        {
            WarningLabel = null;
            WarningMessage = null;
            Button1Label = null;
            Button1Action = null;
            Button2Label = null;
            Button2Action = null;
            MissingOrCorruptFiles = null;
        }
    }
}
