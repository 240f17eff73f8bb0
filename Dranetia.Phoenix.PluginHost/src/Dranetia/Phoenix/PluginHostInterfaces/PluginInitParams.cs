/*
 * Holds two strings, login credentials and saved state, in a serializable class; constructor
 * arguments that are left out default to empty strings.
 */
using System;
using System.Security.Cryptography;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Init params to plugins for openning
    /// </summary>
    [Serializable]
    public class PluginInitParams
    {
        public string loginCredentials { get; set; } = "";
        public string savedState { get; set; } = "";
        public PluginInitParams(string login = "", string state = "")
        {
            this.loginCredentials = login;
            this.savedState = state;
        }
    }
}
