using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Dialogs.ExpirationWarning
{
    /// <summary>
    /// Warns of licences that expire: the message, what expiry implies, the licences, and the
    /// user's choice to snooze or dismiss the warning where those are allowed.
    /// </summary>
    public class ExpirationWarningDialogViewModel : CommonViewModelBase
    {
        public ExpirationWarningDialogViewModel(string message, string implications, IList<LicenseExpirationModel> licenses,
            bool showSystemNames, bool allowDismissing, bool allowSnoozing)
        {
            Message = message;
            Implications = implications;
            Licenses = licenses;
            ShowSystemNames = showSystemNames;
            AllowDismissing = allowDismissing;
            AllowSnoozing = allowSnoozing;
            SnoozeCommand = new RelayCommand(() => IsSnoozed = true, () => AllowSnoozing);
            DismissCommand = new RelayCommand(() =>
            {
                foreach (var license in Licenses)
                {
                    license.Dismissed = true;
                }
            }, () => AllowDismissing);
        }

        public string Message { get; }

        public string Implications { get; }

        public IList<LicenseExpirationModel> Licenses { get; }

        public bool ShowSystemNames { get; }

        public bool AllowDismissing { get; }

        public bool AllowSnoozing { get; }

        public bool IsSnoozed { get; private set; }

        public ICommand SnoozeCommand { get; }

        public ICommand DismissCommand { get; }
    }
}
