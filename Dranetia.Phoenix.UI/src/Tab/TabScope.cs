/*
 * Scope of a tab: none, another user, global or collaborative.
 */
namespace Dranetia.Phoenix.UI.Tab
{
	public enum TabScope
	{
		None,
		OtherUser,
		Global,
		Collaborative
	}
}
