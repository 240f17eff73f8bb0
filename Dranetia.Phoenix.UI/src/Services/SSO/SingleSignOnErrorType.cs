/*
 * Classifies single sign-on errors, with None as the first value.
 */
namespace Dranetia.Phoenix.UI.Services.SSO
{
	public enum SingleSignOnErrorType
	{
		None,
		ActiveDirectoryUnavailable,
		OtherException
	}
}
