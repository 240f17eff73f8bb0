/*
 * Holds the data and view model for the dialog that warns about clock differences with servers. It
 * shows either a name-sorted list of systems with their time offsets or a single message carrying
 * one offset in seconds. Which form appears depends on the constructor used, and the OK command
 * closes whatever closable the view passes in.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using NodaTime;

namespace Dranetia.Phoenix.UI.Login.TimeSyncWarning
{
    /// <summary>
    /// One row of the system list; only FriendlyDifference adds logic over the stored values.
    /// </summary>
    public class TimeSyncWarningModel
    {
        private string _name;
        private string _address;
        private TimeSpan? _timeDifference;

        public TimeSyncWarningModel(string name, string address, TimeSpan? timeDifference)
        {
            Name = name;
            Address = address;
            TimeDifference = timeDifference;
        }
        public TimeSpan? TimeDifference
        {
            get
            {
                return _timeDifference;
            }
            set
            {
                _timeDifference = value;
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Total seconds to two decimals: 90.5 seconds gives "90.50", and a negative offset keeps
        /// its minus sign. It is empty when no difference is known.
        /// </summary>
        public string FriendlyDifference
        {
            get
            {
                if (!TimeDifference.HasValue)
                {
                    return string.Empty;
                }
                
                return TimeDifference.Value.TotalSeconds.ToString("0.00");
            }
        }
    }

    public class TimeSyncWarningDialogViewModel : SeViewModelBase
    {
        private IList<TimeSyncWarningModel> _systems;
        private readonly bool _showSystems;
        private readonly string _message;

        /// <summary>
        /// List form: Systems stays null for a null or empty list, but ShowSystems is still true.
        /// </summary>
        public TimeSyncWarningDialogViewModel(IList<TimeSyncWarningModel> systemModels) :
            this()
        {
            if (systemModels != null && systemModels.Any())
            {
                // A sorted copy, so later changes to the caller's list do not show in the dialog.
                _systems = systemModels.OrderBy(s => s.Name).ToList();
            }

            _showSystems = true;
            _message = PhoenixStrings.TimeSyncErrorMSAText;
        }

        /// <summary>
        /// Single-offset form: the seconds are formatted to two decimals inside the message, and no
        /// list is shown.
        /// </summary>
        public TimeSyncWarningDialogViewModel(TimeSpan timeDifference) : this()
        {
            _showSystems = false;
            _message = string.Format(PhoenixStrings.TimeSyncErrorSSAText, timeDifference.TotalSeconds.ToString("0.00"));
        }

        /// <summary>
        /// Both public constructors chain here, so the OK command exists in either form.
        /// </summary>
        private TimeSyncWarningDialogViewModel()
        {
            OkayButtonCommand = new RelayCommand<ICloseable>(ExecuteOkayButtonCommand);
        }

        public IList<TimeSyncWarningModel> Systems
        {
            get => _systems;
            // The constructors write the backing field directly and never go through this setter.
            private set => Set(ref _systems, value, false, nameof(Systems));
        }

        public bool ShowSystems
        {
            get { return _showSystems; }
        }

        public string Message
        {
            get { return _message; }
        }

        public RelayCommand<ICloseable> OkayButtonCommand { get; }

        private void ExecuteOkayButtonCommand(ICloseable closable)
        {
            // A null closable is ignored.
            closable?.Close();
        }
    }

    /// <summary>
    /// Interaction logic for TimeSyncWarningDialog.xaml
    /// </summary>
    public partial class TimeSyncWarningDialog : HighVisibilityDialog
    {
        public TimeSyncWarningDialog()
        {
            InitializeComponent();
        }
    }
}
