namespace Dranetia.Phoenix.Common.Playback
{
    /// <summary>
    /// The view model behind a time jump bar: the "jump to time" popup and its commands.
    /// </summary>
    public interface ITimeJumpBarViewModel
    {
    }
}
