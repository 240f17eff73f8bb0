using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.ExportPlayer.Services
{
    /// <summary>
    /// Defines a class used to manage the keyboard shortcuts for the VxPlayer app.
    /// </summary>
    public class VxPlayerKeyboardShortcutManager : KeyboardShortcutManagerBase
    {
        /// <summary>
        /// Initializes a new instance of the VxPlayerKeyboardShortcutManager class.
        /// </summary>
        /// <param name="messenger">The messenger to use for structure change notifications.</param>
        public VxPlayerKeyboardShortcutManager(IMessenger messenger)
            : base(messenger)
        {
            // Fire-and-forget: bindings load in the background, so the defaults apply until
            // loading finishes.
            this.UpdateCurrentBindings().RunAsync();
        }

        /// <inheritdoc />
        protected override Task<ISerPhxUserPreferences> GetGlobalPreferences()
        {   // There is no global preferences in VxPlayer.
            // Null means there is no global layer, so only user preferences are applied.
            return Task.FromResult<ISerPhxUserPreferences>(null);
        }

        /// <inheritdoc />
        protected override Task<ISerPhxUserPreferences> GetUserPreferences()
        {   // VxPlayer shared user preferences does not chnage, just read from file.
            // Read synchronously; the file is read again on every call, with no cache.
            return Task.FromResult(this.ReadUserPreferencesFromFile());
        }

        /// <summary>
        /// Reads the user preferences from the shared user preferences file.
        /// </summary>
        /// <returns>The user preferences, or null if they could not be read.</returns>
        protected ISerPhxUserPreferences ReadUserPreferencesFromFile()
        {
            SerPhxUserPreferences userPreferences = null;
            try
            {
                // A missing, empty or invalid file gives null; errors are only logged at debug
                // level, so startup continues.
                var fileData = DataFileHelper.ReadDataFromFile(this.SharedUserPreferencesFullPath);
                if (!string.IsNullOrEmpty(fileData))
                {
                    userPreferences = JsonConvert.DeserializeObject<SerPhxUserPreferences>(fileData);
                }
            }
            catch (Exception e)
            {
                Log.DebugException("Failed to read shared user preferences file.", e);
            }

            return userPreferences;
        }
    }
}
