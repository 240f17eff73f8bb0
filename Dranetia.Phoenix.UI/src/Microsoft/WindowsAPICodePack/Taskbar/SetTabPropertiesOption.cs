/*
 * Bit options, combinable with |, choosing when a tab uses the application thumbnail or peek.
 */
namespace Microsoft.WindowsAPICodePack.Taskbar
{
    internal enum SetTabPropertiesOption
    {
        None = 0,
        UseAppThumbnailAlways = 0x1,
        UseAppThumbnailWhenActive = 0x2,
        UseAppPeekAlways = 0x4,
        UseAppPeekWhenActive = 0x8
    }
}
