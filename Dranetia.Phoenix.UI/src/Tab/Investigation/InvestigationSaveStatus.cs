/*
 * Save state of an investigation, with explicit values from 0 to 3.
 */
namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    public enum InvestigationSaveStatus
    {
        None = 0,
        Saved = 1,
        Saving = 2,
        IsDirty = 3
    }
}
