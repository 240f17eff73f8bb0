/*
 * Decides once, at construction, which of the two plugin interfaces to use. Each public member
 * then forwards to a private helper. Every helper asks the plugin for that interface again through
 * GetService on each call, rather than keeping a reference.
 */
using System;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    /// <summary>
    /// Centralizes the logic to determine whether the plugin implements
    /// IOCCPlugin1 or IOCCPluginGeneral and bridge the calls. The IOCCPlugin1
    /// remains the primary interface to the plugin for compatibility until the
    /// transition is complete.
    /// </summary>
    public class PluginGeneralInternal : IPluginGeneralInternal
    {
        private readonly IPlugin _plugin;
        /// <summary>
        /// Set in the constructor: true when GetService returns an IOCCPlugin1, false when it
        /// returns null or throws TypeLoadException. Any other exception propagates out of the
        /// constructor.
        /// </summary>
        private readonly bool _useDeprecated = true;

        public PluginGeneralInternal(IPlugin plugin)
        {
            _plugin = plugin;

            try
            {
                // Will likely throw before reaching here if IOCCPlugin1 resolution fails
                _useDeprecated = _plugin.GetService<IOCCPlugin1>() != null;
            }
            catch (TypeLoadException)
            {
                _useDeprecated = false;
                // Not critical, since calls are guarded by IPlugin required methods.
            }
        }

        public bool RequiresCredentials
        {
            // Evaluated on every read, not cached.
            get { return RequiresCredentialsInternal(); }
        }

        public string GetPluginState()
        {
            return GetPluginStateInternal();
        }

        public void Login(string credentials)
        {
            LoginInternal(credentials);
        }

        public void Logout()
        {
            LogoutInternal();
        }

        public void OnCameraOnScreen(string cameraId, bool onScreen)
        {
            OnCameraOnScreenInternal(cameraId, onScreen);
        }

        public void OnThumbnailPreferenceNotification(bool show)
        {
            OnThumbnailPreferenceNotificationInternal(show);
        }

        public void SetPluginState(string pluginState)
        {
            SetPluginStateInternal(pluginState);
        }

        /// <summary>
        /// A missing plugin or interface yields false, because the null-conditional chain produces
        /// a null bool, which does not equal true.
        /// </summary>
        private bool RequiresCredentialsInternal()
        {
            return _useDeprecated
                ? _plugin?.GetService<IOCCPlugin1>()?.RequiresCredentials == true
                : _plugin?.GetService<IOCCPluginGeneral>()?.RequiresCredentials == true;
        }

        /// <summary>
        /// Returns null when the plugin or the chosen interface is absent, so callers must handle a
        /// null state.
        /// </summary>
        private string GetPluginStateInternal()
        {
            return _useDeprecated
                ? _plugin?.GetService<IOCCPlugin1>()?.GetPluginState()
                : _plugin?.GetService<IOCCPluginGeneral>()?.GetPluginState();
        }

        /// <summary>
        /// As in the other forwarding helpers, a missing plugin or interface turns the call into a
        /// silent no-op. There is no fallback to the other interface when the chosen one is absent.
        /// </summary>
        private void LoginInternal(string credentials)
        {
            if (_useDeprecated)
            {
                _plugin?.GetService<IOCCPlugin1>()?.Login(credentials);
            }
            else
            {
                _plugin?.GetService<IOCCPluginGeneral>()?.Login(credentials);
            }
        }

        private void LogoutInternal()
        {
            if (_useDeprecated)
            {
                _plugin?.GetService<IOCCPlugin1>()?.Logout();
            }
            else
            {
                _plugin?.GetService<IOCCPluginGeneral>()?.Logout();
            }
        }

        private void OnCameraOnScreenInternal(string cameraId, bool onScreen)
        {
            if (_useDeprecated)
            {
                _plugin?.GetService<IOCCPlugin1>()?.OnCameraOnScreeen(cameraId, onScreen);
            }
            else
            {
                _plugin?.GetService<IOCCPluginGeneral>()?.OnCameraOnScreen(cameraId, onScreen);
            }
        }

        private void OnThumbnailPreferenceNotificationInternal(bool show)
        {
            if (_useDeprecated)
            {
                _plugin?.GetService<IOCCPlugin1>()?.OnThumbnailPreferenceNotification(show);
            }
            else
            {
                _plugin?.GetService<IOCCPluginGeneral>()?.OnThumbnailPreferenceNotification(show);
            }
        }

        private void SetPluginStateInternal(string pluginState)
        {
            if (_useDeprecated)
            {
                _plugin?.GetService<IOCCPlugin1>()?.SetPluginState(pluginState);
            }
            else
            {
                _plugin?.GetService<IOCCPluginGeneral>()?.SetPluginState(pluginState);
            }
        }
    }
}
