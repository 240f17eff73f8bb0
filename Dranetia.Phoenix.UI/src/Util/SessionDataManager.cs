/*
 * Deletes the plugin session directory whenever a user logs in or logs off, and once more on
 * cleanup. The constructor registers both messages with one handler, which ignores its argument;
 * Cleanup unregisters all of this instance's messages and then runs the handler itself.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System;
    using System.IO;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;

    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.PluginHostInterfaces;
    using Dranetia.Phoenix.UI.Login;
    using Dranetia.Phoenix.UI.Login.Messages;

    public class SessionDataManager : ICleanup
    {
        private readonly IMessenger _messenger;

        public SessionDataManager(IMessenger messenger)
        {
            this._messenger = messenger;

            this._messenger.Register<UserLoginMessage>(this, this.UserLoggedInOrOut);
            this._messenger.Register<UserLogoffMessage>(this, this.UserLoggedInOrOut);
        }

        public void Cleanup()
        {
            this._messenger.Unregister(this);
            this.UserLoggedInOrOut(null);
        }

        private void UserLoggedInOrOut(object obj)
        {
            // The directory list holds one entry; a failed delete is logged and not rethrown.
            string[] sessionData = new string[] { PluginConstants.SESSION_DIR };

            foreach (string sessionDir in sessionData)
            {
                try
                {
                    if (Directory.Exists(sessionDir))
                    {
                        // Deletes recursively, including every file and subfolder.
                        Directory.Delete(sessionDir, true);
                    }
                }
                catch (Exception e)
                {
                    Log.Error($"Failed to clean session data from {sessionDir}", e);
                }
            }
        }
    }
}
