using System;
using System.Windows.Input;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// The client's shortcut manager (ServicesModule's IKeyboardShortcutManager) turns a bound key into its action
    /// for whoever listens (input devices, tabs) and leaves other keys to the window.
    /// </summary>
    public class KeyboardShortcutTests
    {
        [Fact]
        public void ABoundKeySendsItsAction_AnUnboundOneIsLeftAlone()
        {
            var messenger = new Messenger();
            IKeyboardShortcutManager shortcuts = new OpsCenterKeyboardShortcutManager(new Lazy<IWorkspaceManager>(() => null), messenger);
            KeyMappingTriggered triggered = null;
            messenger.Register<KeyMappingTriggered>(this, m => triggered = m);

            Assert.True(shortcuts.OnKeypress(new KeyCombination(Key.D, ModifierKeys.Control), KeyMessageBase.KeyPressType.KeyDown));
            Assert.Equal(PhoenixAction.DigitalPtzMode, triggered.Action);

            triggered = null;
            Assert.False(shortcuts.OnKeypress(new KeyCombination(Key.D, ModifierKeys.Alt), KeyMessageBase.KeyPressType.KeyDown));
            Assert.Null(triggered);
        }
    }
}
