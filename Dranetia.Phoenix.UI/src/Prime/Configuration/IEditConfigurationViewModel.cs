/*
 * Defines the view model for the configuration editor. It tracks dirty and valid state, has
 * separate can-execute checks for apply and save, and has an async save that returns success. It
 * keeps the last saved model. MustLogout and SharedDisplayToNormalMode are read-only flags, and
 * Cancel and Cleanup end editing.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public interface IEditConfigurationViewModel
    {
        ConfigurationModel ConfigurationModel { get; }
        RelayCommand ConfigureMonitorCommand { get; }
        bool IsDirty { get; }
        bool IsValid { get; }
        bool IsSharedDisplayUserNameFocused { get; set; }
        ILoginManager LoginManager { get; }
        string MonitorCurrentConfiguration { get; }
        string WorkstationId { get; }
        void Cancel();
        bool CanExecuteApplyConfigurationCommand(object parameter);
        bool CanExecuteSaveConfigurationCommand(object parameter);
        void Cleanup();
        Task<bool> SaveConfigurationAsync(object parameter);
        ConfigurationModel LastSavedConfigurationModel { get; }
        bool MustLogout { get; }
        bool IsInitialConfiguration { get; set; }
        bool SharedDisplayToNormalMode { get; }
    }
}
