namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Tells whether a program is installed on this machine.
    /// </summary>
    public interface ISoftwareInstalledHelper
    {
        bool IsInstalled(string displayName);
    }
}
