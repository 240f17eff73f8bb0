using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Playback
{
    /// <summary>
    /// The view model behind a time jump bar: the "jump to time" popup and its commands.
    /// </summary>
    public interface ITimeJumpBarViewModel
    {
        bool JumpToTimePopupIsOpen { get; set; }

        JumpToPopupViewModel JumpToPopupModel { get; }

        ICommand CloseJumpToTimeCommand { get; }

        void ShowJumpToTimePopup();
    }
}
