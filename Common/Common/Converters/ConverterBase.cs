using System.Windows;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Base of the multi-value converters: checks the bound values before they are converted.
    /// </summary>
    public abstract class ConverterBase
    {
        /// <summary>
        /// True when at least count values came and none of them is still unset.
        /// </summary>
        protected bool Validate(object[] values, int count)
        {
            if (values == null || values.Length < count)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                if (values[i] == DependencyProperty.UnsetValue)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
