using System.Collections.Generic;
using System.Windows.Input;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.Keyboard;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// Custom keyboard shortcuts as the shortcut bindings page stores them in the user preferences,
    /// and where two bindings of the same keys clash.
    /// </summary>
    public class ShortcutKeysTests
    {
        [Fact]
        public void StoredKeysReadBackAsTheSameShortcut()
        {
            var shortcut = new KeyCombination(Key.Right, ModifierKeys.Control | ModifierKeys.Shift);

            // The stored form lists the modifier names first, then the key name.
            List<string> stored = shortcut.ToKeyList();

            Assert.Equal(new[] { "Control", "Shift", "Right" }, stored);
            // The == operator of KeyCombination decides whether the read-back value equals the
            // original.
            Assert.True(KeyCombination.FromKeyList(stored) == shortcut);
            Assert.Empty(KeyCombination.None.ToKeyList());
            Assert.Equal(KeyCombination.None, KeyCombination.FromKeyList(new List<string>()));
            // An empty list or an unknown key name reads back as None instead of failing.
            Assert.Equal(KeyCombination.None, KeyCombination.FromKeyList(new List<string> { "NotAKey" }));
        }

        [Fact]
        public void PtzAndPlaybackShortcutsMayShareKeysButGeneralOnesClashWithBoth()
        {
            var ptz = PhoenixAction.MoveTiltUp.GetContext();
            var playback = PhoenixAction.FastForward.GetContext();
            var general = PhoenixAction.FullScreen.GetContext();

            // Overlaps decides which bindings clash: ptz and playback contexts do not overlap,
            // while the general context overlaps both.
            Assert.False(ptz.Overlaps(playback));
            Assert.True(general.Overlaps(ptz));
            Assert.True(general.Overlaps(playback));
            Assert.True(PhoenixAction.MoveTiltUp.IsActionConfigurable());
            // None cannot be bound, so it is not configurable.
            Assert.False(PhoenixAction.None.IsActionConfigurable());
        }
    }
}
