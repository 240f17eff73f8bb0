using Dranetia.Phoenix.UI.Util.WindowManager;

namespace Dranetia.Phoenix.UI.Services.LicenseChecker
{
    /// <summary>
    /// Checks the connected systems' licences and tells whether their expiration warnings are snoozed.
    /// </summary>
    public interface ILicenseCheckerService
    {
        bool AreWarningMessagesSnoozed(string systemId, ExpirationWarningDialogType dialogType);

        bool AreAllWarningMessagesSnoozed(string systemId);
    }
}
