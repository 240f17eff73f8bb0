/*
 * Tracks tooltips keyed by any object, and lets callers store, fetch, close or clear the tooltip
 * for a key.
 */
namespace Dranetia.Phoenix.UI.Util
{
    public interface ITooltip
    {
        bool CloseTooltip();
    }

    public interface ITooltipManager
    {
        ITooltip GetTooltip(object key);

        void SetTooltip(object key, ITooltip tooltip);

        bool CloseTooltip(object key);

        void ClearTooltip(object key);
    }
}
