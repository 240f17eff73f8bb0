using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Manager of tooltips in ops center module
    /// </summary>
    public class TooltipManager : ITooltipManager
    {
        /// <summary>
        /// Keys are matched by the key object's own Equals and GetHashCode.
        /// </summary>
        private readonly Dictionary<object, ITooltip> _tooltips = new();

        /// <inheritdoc/>
        /// <param name="key">Key of tooltip</param>
        public ITooltip GetTooltip(object key)
        {
            // An unknown key yields null rather than throwing.
            if (_tooltips.ContainsKey(key))
            {
                return _tooltips[key];
            }

            return null;
        }

        /// <inheritdoc/>
        /// <param name="key">Key of tooltip</param>
        /// <param name="tooltip">Tooltip</param>
        public void SetTooltip(object key, ITooltip tooltip)
        {
            // Setting an existing key replaces its tooltip, so each key holds at most one.
            if (_tooltips.ContainsKey(key))
            {
                _tooltips[key] = tooltip;
                return;
            }

            _tooltips.Add(key, tooltip);
        }

        /// <inheritdoc/>
        /// <param name="key">Key of tooltip</param>
        public bool CloseTooltip(object key)
        {
            ITooltip tooltip = GetTooltip(key);
            // Returns false when no tooltip is stored; otherwise it passes on the tooltip's own
            // close result.
            return tooltip is not null && tooltip.CloseTooltip();
        }

        /// <inheritdoc/>
        /// <param name="key">Key of tooltip</param>
        public void ClearTooltip(object key)
        {
            // The key stays in the dictionary with a null value, and GetTooltip returns null for
            // it afterwards.
            SetTooltip(key, null);
        }
    }
}
