/*
 * Base for tab capabilities, where IsSupported tells whether a tab offers this one.
 */
namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public interface ITabCapability
    {
        bool IsSupported { get; }
    }
}
