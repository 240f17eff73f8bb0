/*
 * Base for null capabilities; its IsSupported returns false.
 */
namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public abstract class NullTabCapability : ITabCapability
    {
        public bool IsSupported => false;
    }
}
