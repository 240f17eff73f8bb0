/*
 * Gives the full-screen window a command that rebroadcasts a global key gesture as a
 * GlobalKeybindingCommandMessage on the default MVVM Light messenger.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.FullScreen
{
    /// <summary>
    /// The view model for Fullscreen window
    /// </summary>
    public class FullScreenWindowViewModel : SeViewModelBase
    {
        public FullScreenWindowViewModel() : base()
        {
            GlobalKeybindingCommand = new KeyBindingCommand<InputGesture>((key => ExecuteGlobalKeybindingCommand(key)));
        }
        public KeyBindingCommand<InputGesture> GlobalKeybindingCommand { get; private set; }

        private void ExecuteGlobalKeybindingCommand(InputGesture key)
        {
            // The cast throws InvalidCastException for any gesture that is not a KeyGesture, such
            // as a MouseGesture.
            Messenger.Default.Send(new GlobalKeybindingCommandMessage((KeyGesture)key));
        }
    }
}
