/*
 * Names the five categories of user preferences, from general settings to plugins.
 */
namespace Dranetia.Phoenix.UI.Prime.User
{
	public enum UserPreferences
	{
		GENERAL,
		CONTROL_PANEL,
        CELLS,
		POPUPS_DIALOGS,
        PLUGINS
	}
}
