using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Serenity.Exceptions;
using System.Net;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Login.Components
{
    /// <summary>
    /// Signs in to a system and handles the server's refusals: an expired or to-be-replaced password opens the
    /// change-password window and signs in again with the new one; any other refusal is shown to the user.
    /// </summary>
    public abstract class LoginInitializerBase
    {
        protected LoginInitializerBase(ISchedulerFactory schedulerFactory)
        {
            SchedulerFactory = schedulerFactory;
        }

        protected ISchedulerFactory SchedulerFactory { get; }

        public abstract Task<bool> LoginAndInitialize(SystemModel systemModel);

        protected abstract Task<bool> Authenticate(SystemModel systemModel);

        protected abstract void ShowFailedMessage(string errorMessage, string title);

        protected abstract Task<bool> PerformChangePassword(ChangePasswordWindowViewModel changePasswordViewModel, SystemModel systemModel);

        protected void ShowLoginFailedMessage(string errorMessage)
        {
            ShowFailedMessage(errorMessage, PhoenixStrings.LoginFailedTitle);
        }

        protected async Task<bool> HandleLoginException(SerenityException exception, SystemModel systemModel)
        {
            Log.DebugException(exception);

            var mustChangePassword = (exception.IsPasswordExpired && exception.SerenityError?.CanChangePassword == true) ||
                                     (exception.HttpCode == HttpStatusCode.Forbidden && exception.Code == SerenityCode.ReplacePassword);
            if (!mustChangePassword)
            {
                ShowLoginFailedMessage(exception.GetDescription());
                return false;
            }

            var changePasswordViewModel = new ChangePasswordWindowViewModel(SchedulerFactory, exception.SerenityError,
                systemModel.Username, systemModel.Name, sharedMode: true);
            if (!await PerformChangePassword(changePasswordViewModel, systemModel) ||
                string.IsNullOrEmpty(changePasswordViewModel.NewPassword))
            {
                // The window was dismissed: no new password, no second attempt.
                return false;
            }

            systemModel.Password = changePasswordViewModel.NewPassword;
            return await Authenticate(systemModel);
        }
    }
}
