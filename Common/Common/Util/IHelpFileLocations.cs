namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Where the help files are, relative to the application; {0} is the language.
    /// </summary>
    public interface IHelpFileLocations
    {
        string HelpPath { get; }

        string DeviceShortcutHelpPath { get; }
    }
}
