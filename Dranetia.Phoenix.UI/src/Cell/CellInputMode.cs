namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Describes the possible cell input modes when responding to user input device events.
    /// </summary>
    public enum CellInputMode
    {
        /// <summary>
        /// Asks the device to provide user input for workspace and cell navigation.
        /// </summary>
        NavigationInputMode,

        /// <summary>
        /// Asks the device to provide input for PTZ operations.
        /// </summary>
        PtzInputMode,

        /// <summary>
        /// Asks the device to provide input for playback operations.
        /// </summary>
        PlaybackInputMode,

        /// <summary>
        /// Live video with input going to navigation, as a monitor wall cell starts.
        /// </summary>
        LiveVideoMode = NavigationInputMode
    }
}
