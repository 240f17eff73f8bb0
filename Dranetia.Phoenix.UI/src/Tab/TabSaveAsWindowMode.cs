/*
 * Two modes for the save-as window: saving as or editing.
 */
namespace Dranetia.Phoenix.UI.Tab
{
	public enum TabSaveAsWindowMode
	{
		SaveAs,
		Edit
	}
}
