using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Opens the help file of the user's language (English when there is none) with the program Windows associates
    /// with it.
    /// </summary>
    public class HelpHelper : IHelpHelper
    {
        private const string DEFAULT_LANGUAGE = "en";

        private readonly IHelpFileLocations _helpFileLocations;

        public HelpHelper(IHelpFileLocations helpFileLocations)
        {
            _helpFileLocations = helpFileLocations;
        }

        public void ShowHelp()
        {
            Open(_helpFileLocations.HelpPath);
        }

        public void ShowDeviceShortcuts()
        {
            Open(_helpFileLocations.DeviceShortcutHelpPath);
        }

        /// <summary>
        /// pathFormat is relative to the app's base directory and takes the two-letter language at
        /// {0}. With "Help/{0}/help.pdf" and French it tries "Help/fr/help.pdf", then
        /// "Help/en/help.pdf"; the English path is returned without an existence check.
        /// </summary>
        private static string GetHelpFile(string pathFormat, CultureInfo culture)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // A null culture falls back to the current UI culture.
            var language = (culture ?? CultureInfo.CurrentUICulture).TwoLetterISOLanguageName;
            var path = Path.Combine(baseDirectory, string.Format(pathFormat, language));
            return File.Exists(path) ? path : Path.Combine(baseDirectory, string.Format(pathFormat, DEFAULT_LANGUAGE));
        }

        private static void Open(string pathFormat)
        {
            var path = GetHelpFile(pathFormat, PhoenixStrings.Culture);
            try
            {
                // UseShellExecute makes Windows open the file with its associated program; a
                // document path cannot be started directly.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Log.WarnException($"Could not open the help file {path}.", ex);
            }
        }
    }
}
