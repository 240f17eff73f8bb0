/*
 * Stores and retrieves plugin passwords by key in the workspace manager's SavedPluginPasswords
 * dictionary, wrapping lookups in an Option.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using Dranetia.Phoenix.PluginHost.Host;
    using Functional.Option;

    public class PluginCredentialContainer : IPluginCredentialContainer
    {
        private readonly IWorkspaceManager _workspaceManager;

        public PluginCredentialContainer(IWorkspaceManager workspaceManager)
        {
            this._workspaceManager = workspaceManager;
        }

        public Option<string> GetSavedPassword(string passwordKey)
        {
            string savedPassword = string.Empty;
            // A missing key returns an empty Option rather than null or an empty string.
            if (this._workspaceManager.SavedPluginPasswords.TryGetValue(passwordKey, out savedPassword))
            {
                return Option.Create(savedPassword);
            }

            return new Option<string>();
        }

        public void SavePassword(string passwordKey, string credentials)
        {
            // Overwrites the value when the key exists and adds it otherwise, so saving twice
            // keeps only the latest credentials.
            if (this._workspaceManager.SavedPluginPasswords.ContainsKey(passwordKey))
            {
                this._workspaceManager.SavedPluginPasswords[passwordKey] = credentials;
            }
            else
            {
                this._workspaceManager.SavedPluginPasswords.Add(passwordKey, credentials);
            }
        }
    }
}
