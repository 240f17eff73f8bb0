namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Opens the client's help files.
    /// </summary>
    public interface IHelpHelper
    {
        void ShowHelp();

        void ShowDeviceShortcuts();
    }
}
