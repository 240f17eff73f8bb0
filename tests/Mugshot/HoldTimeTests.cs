using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Dranetia.Phoenix.Tests.Maps;
using MugshotPlugin;
using Xunit;

namespace Dranetia.Phoenix.Tests.Mugshot
{
    /// <summary>
    /// A hold time saved with the layout is shown once the settings are loaded: the hold buttons are bound before
    /// loading runs, so the loaded choice has to be announced. The plugin's model holds WPF types, which Mono cannot
    /// load, so this runs where WPF is installed.
    /// </summary>
    public class HoldTimeTests
    {
        [WpfFact]
        public void SavedHoldTimeIsAnnouncedWhenSettingsLoad()
        {
            var plugin = new Plugin(null);
            var state = new StringWriter();
            new XmlSerializer(typeof(PluginState)).Serialize(state, new PluginState { HoldSeconds = 30, PictureDirectory = "." });
            plugin.SetPluginState(state.ToString());
            var model = typeof(Plugin).GetField("_model", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);
            var announced = new List<string>();
            ((INotifyPropertyChanged)model).PropertyChanged += (sender, e) => announced.Add(e.PropertyName);

            model.GetType().GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, null);

            Assert.Equal(true, model.GetType().GetProperty("Hold30Seconds").GetValue(model));
            Assert.Equal(false, model.GetType().GetProperty("Hold10Seconds").GetValue(model));
            Assert.Contains("Hold30Seconds", announced);
            Assert.Contains("Hold10Seconds", announced);
        }
    }
}
