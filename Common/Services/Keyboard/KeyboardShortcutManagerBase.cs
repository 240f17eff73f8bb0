using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// Keeps the current key bindings, the defaults overridden by the global then the user's preferences, and sends
    /// KeyMappingTriggered for a bound key.
    /// </summary>
    public abstract class KeyboardShortcutManagerBase : IKeyboardShortcutManagerBase
    {
        private const string SHARED_USER_PREFERENCES_FILE = "SharedUserPreferences.json";

        private static readonly IReadOnlyDictionary<PhoenixAction, KeyCombination> DefaultBindings = DefaultKeyMappings.GetKeyboardDefaults();

        private readonly IMessenger _messenger;
        /// <summary>
        /// UpdateCurrentBindings swaps in a whole new dictionary and never changes the current one,
        /// so OnKeypress sees either the old map or the new one. Volatile makes the new reference
        /// visible to other threads.
        /// </summary>
        private volatile Dictionary<KeyCombination, PhoenixAction> _bindings;

        protected KeyboardShortcutManagerBase(IMessenger messenger)
        {
            _messenger = messenger;
            // Both layers are null here, so the bindings are the defaults alone until the
            // preferences are first read.
            _bindings = Merge(null, null);
        }

        /// <summary>
        /// The folder of the preferences file that the client shares with the programs it starts.
        /// </summary>
        protected string SharedUserPreferencesPath => CommonDirectories.CommonAppDataFolder;

        protected string SharedUserPreferencesFullPath => Path.Combine(SharedUserPreferencesPath, SHARED_USER_PREFERENCES_FILE);

        protected abstract Task<ISerPhxUserPreferences> GetGlobalPreferences();

        protected abstract Task<ISerPhxUserPreferences> GetUserPreferences();

        protected virtual void WriteUserPreferencesToFile(ISerPhxUserPreferences preferences)
        {
        }

        /// <summary>
        /// Reads the preferences again, shares the user's with the programs the client starts and rebuilds the bindings.
        /// </summary>
        public async Task UpdateCurrentBindings()
        {
            // ConfigureAwait(false) lets the rest run off the calling thread, which is why the
            // bindings are replaced by a single reference swap. The order global then user matters
            // because Merge lets a later layer win.
            ISerPhxUserPreferences global = await GetGlobalPreferences().ConfigureAwait(false);
            ISerPhxUserPreferences user = await GetUserPreferences().ConfigureAwait(false);
            WriteUserPreferencesToFile(user);
            _bindings = Merge(global, user);
        }

        public bool OnKeypress(KeyCombination keyCombination, KeyMessageBase.KeyPressType pressType)
        {
            // An unbound key returns false and is left to the caller. True means a message was
            // sent, not that any receiver set Handled.
            if (!_bindings.TryGetValue(keyCombination, out PhoenixAction action))
            {
                return false;
            }
            _messenger.Send(new KeyMappingTriggered(action, pressType));
            return true;
        }

        /// <summary>
        /// Starts from the defaults, then applies each layer in order, a later layer replacing an
        /// action's keys. For example, default A, global B and user C give C. A layer that is null,
        /// or that has no shortcuts, is skipped. The result is then inverted to map keys to
        /// actions.
        /// </summary>
        private static Dictionary<KeyCombination, PhoenixAction> Merge(params ISerPhxUserPreferences[] layers)
        {
            var byAction = new Dictionary<PhoenixAction, KeyCombination>();
            foreach (var binding in DefaultBindings)
            {
                byAction[binding.Key] = binding.Value;
            }
            foreach (ISerPhxUserPreferences layer in layers)
            {
                if (layer?.KeyboardShortcuts == null)
                {
                    continue;
                }
                foreach (var shortcut in layer.KeyboardShortcuts)
                {
                    byAction[shortcut.Key] = KeyCombination.FromKeyList(shortcut.Value);
                }
            }
            var byKey = new Dictionary<KeyCombination, PhoenixAction>();
            foreach (var binding in byAction)
            {
                // KeyCombination.None unbinds an action, so it is left out and can never match a
                // key. When two actions end up with the same keys, only one of them keeps them.
                if (!binding.Value.Equals(KeyCombination.None))
                {
                    byKey[binding.Value] = binding.Key;
                }
            }
            return byKey;
        }
    }
}
