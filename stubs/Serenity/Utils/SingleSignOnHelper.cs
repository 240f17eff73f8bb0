// Stand-in for the SDK's single sign-on helper: there is no Kerberos/Active Directory here, so no ticket is ever issued.
namespace Dranetia.Serenity.Utils
{
    public static class SingleSignOnHelper
    {
        /// <summary>
        /// The Kerberos ticket of the signed-in Windows user for the service principal; null when none can be had.
        /// </summary>
        public static string GetSSOTicket(string servicePrincipalName)
        {
            return null;
        }
    }
}
