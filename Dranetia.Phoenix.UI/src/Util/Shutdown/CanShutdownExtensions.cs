/*
 * True only for an ICanShutdown reporting HasPlugin; null or anything else gives false.
 */
namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    public static class CanShutdownExtensions
    {
        public static bool HasPlugin(this object obj)
        {
            return (obj as ICanShutdown)?.HasPlugin ?? false;
        }
    }
}
