using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace MugshotPlugin
{
    /// <summary>
    /// The slideshow settings: read from the plugin's config file until the host hands over a
    /// saved state, which then takes their place.
    /// </summary>
    class SlideSettings
    {
        /// <summary>
        /// Built once and shared, since constructing an XmlSerializer for a type generates code and
        /// is costly to repeat per call.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PluginState));

        /// <summary>
        /// Cleared by ApplyPluginState, after which LoadSettings returns at once and no longer
        /// changes any value.
        /// </summary>
        public bool UseConfigFile { get; set; } = true;

        public string PictureDirectory { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        public int HoldSeconds { get; set; } = 10;

        public bool ShowDateTime { get; set; } = true;

        public bool ShowTitle { get; set; } = true;

        public bool UseTransitions { get; set; } = true;

        /// <summary>
        /// Reads the appSettings of MugshotPlugin.dll.config; a missing file or key keeps the
        /// current value.
        /// </summary>
        public void LoadSettings()
        {
            if (!UseConfigFile)
            {
                return;
            }

            // Opens the config file beside the plugin assembly (its Location plus ".config"), not
            // the host executable's own config.
            var settings = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings;
            // Only a missing key keeps the directory; a key with an empty value replaces it.
            PictureDirectory = settings["PictureDirectory"]?.Value ?? PictureDirectory;
            // A missing or unparseable value keeps the current setting; a parsed hold of zero or
            // less is taken as it is.
            HoldSeconds = int.TryParse(settings["HoldSeconds"]?.Value, out int hold) ? hold : HoldSeconds;
            ShowDateTime = bool.TryParse(settings["ShowDateTime"]?.Value, out bool showDateTime) ? showDateTime : ShowDateTime;
            ShowTitle = bool.TryParse(settings["ShowTitle"]?.Value, out bool showTitle) ? showTitle : ShowTitle;
            UseTransitions = bool.TryParse(settings["UseTransitions"]?.Value, out bool useTransitions) ? useTransitions : UseTransitions;
        }

        public string GetPluginState()
        {
            var state = new PluginState
            {
                ShowDateTime = ShowDateTime,
                ShowTitle = ShowTitle,
                HoldSeconds = HoldSeconds,
                PictureDirectory = PictureDirectory,
                UseTransitions = UseTransitions
            };

            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, state);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null for an empty or unreadable state.
        /// </summary>
        public PluginState DeserializePluginState(string state)
        {
            // Whitespace counts as empty too, so a host that saved nothing gets null rather than
            // an XML error.
            if (string.IsNullOrWhiteSpace(state))
            {
                return null;
            }

            // Deserialize reports malformed XML as InvalidOperationException; any other exception
            // still reaches the caller.
            try
            {
                using (var reader = new StringReader(state))
                {
                    return (PluginState)Serializer.Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// A saved state replaces the config file's settings from now on.
        /// </summary>
        public void ApplyPluginState(bool showDateTime, bool showTitle, int holdSeconds, string pictureDirectory, bool useTransitions)
        {
            // Cleared first so that a later LoadSettings call cannot overwrite the restored values
            // with the config file's.
            UseConfigFile = false;
            ShowDateTime = showDateTime;
            ShowTitle = showTitle;
            HoldSeconds = holdSeconds;
            PictureDirectory = pictureDirectory;
            UseTransitions = useTransitions;
        }
    }
}
