using System;
using System.Configuration;
using System.Globalization;
using System.Windows;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Saves a window's bounds in a setting ("left,top,width,height,state") and restores them when it is shown.
    /// </summary>
    public class WindowSaveRestorePositionHelper
    {
        private readonly Window _window;
        private readonly string _settingKey;
        private readonly ApplicationSettingsBase _settings;

        public WindowSaveRestorePositionHelper(Window window, string settingKey, ApplicationSettingsBase settings)
        {
            _window = window;
            _settingKey = settingKey;
            _settings = settings;
        }

        public void OnWindowShown()
        {
            var parts = (_settings[_settingKey] as string)?.Split(',');
            if (parts == null || parts.Length != 5)
            {
                return;
            }
            try
            {
                _window.Left = double.Parse(parts[0], CultureInfo.InvariantCulture);
                _window.Top = double.Parse(parts[1], CultureInfo.InvariantCulture);
                _window.Width = double.Parse(parts[2], CultureInfo.InvariantCulture);
                _window.Height = double.Parse(parts[3], CultureInfo.InvariantCulture);
                _window.WindowState = (WindowState)Enum.Parse(typeof(WindowState), parts[4]);
            }
            catch (FormatException)
            {
            }
        }

        public void SaveCurrentWindowPosition()
        {
            Rect bounds = _window.WindowState == WindowState.Normal ? new Rect(_window.Left, _window.Top, _window.Width, _window.Height) : _window.RestoreBounds;
            _settings[_settingKey] = string.Join(",",
                bounds.Left.ToString(CultureInfo.InvariantCulture), bounds.Top.ToString(CultureInfo.InvariantCulture),
                bounds.Width.ToString(CultureInfo.InvariantCulture), bounds.Height.ToString(CultureInfo.InvariantCulture),
                (_window.WindowState == WindowState.Minimized ? WindowState.Normal : _window.WindowState).ToString());
        }
    }

    public static class WindowSaveRestorePositionExtensions
    {
        /// <summary>
        /// Restores the window's bounds from the setting when it is shown, and saves them there when it closes.
        /// </summary>
        public static WindowSaveRestorePositionHelper EnabledSaveRestorePositionHelper(this Window window, string settingKey, ApplicationSettingsBase settings)
        {
            var helper = new WindowSaveRestorePositionHelper(window, settingKey, settings);
            window.SourceInitialized += (s, e) => helper.OnWindowShown();
            window.Closing += (s, e) =>
            {
                helper.SaveCurrentWindowPosition();
                settings.Save();
            };
            return helper;
        }
    }
}
