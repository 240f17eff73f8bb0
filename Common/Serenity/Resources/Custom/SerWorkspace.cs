// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stored workspace (a client data object of type CLIENT_TYPE).
using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerWorkspace : ISerWorkspace
    {
        public const string CLIENT_TYPE = "com.dranetia.oc.workspace";

        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid SavedFromId { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public string OwnerFriendlyName { get; set; }

        /// <summary>
        /// The owner, when the system told who it is.
        /// </summary>
        [JsonIgnore]
        public ISerUser User { get; set; }
        public string KeyboardShortcut { get; set; }
        public int WorkspacePresetIndex { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool IsDirty { get; set; }
        public bool IsExplicitlySaved { get; set; }
        public bool LastLoaded { get; set; }
        public Guid ActiveWindowId { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerWindow>))]
        public ISerWindow PrimeWindow { get; set; }
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerWindow>))]
        public List<ISerWindow> Windows { get; set; } = new List<ISerWindow>();
        [JsonIgnore]
        public SerDataObject SerDataObject { get; set; }

        /// <summary>
        /// The workspace stored in a data object; null when the data is not a workspace.
        /// </summary>
        public static SerWorkspace ParseDataObject(SerDataObject dataObject)
        {
            if (string.IsNullOrEmpty(dataObject?.Data))
            {
                return null;
            }
            var workspace = JsonConvert.DeserializeObject<SerWorkspace>(dataObject.Data);
            if (workspace != null)
            {
                workspace.SerDataObject = dataObject;
                workspace.Owner = workspace.Owner ?? dataObject.Owner;
            }
            return workspace;
        }

        private IEnumerable<ISerTab> AllTabs => Windows.Concat(PrimeWindow == null ? Enumerable.Empty<ISerWindow>() : new[] { PrimeWindow }).SelectMany(w => w.Tabs);

        public void StoreWorkspaceTabSettings()
        {
            foreach (var tab in AllTabs)
            {
                tab.StoreTabSettings();
            }
        }

        public void StoreWorkspaceTabSettings(string userName)
        {
            StoreWorkspaceTabSettings();
        }

        public void RemoveWorkspaceTabSettings()
        {
            foreach (var tab in AllTabs)
            {
                tab.RemoveTabSettings();
            }
        }

        public void ApplyStoredSettingsToTabs()
        {
            foreach (var tab in AllTabs)
            {
                tab.ApplyVideoQualitySettingsToTab();
            }
        }

        public object Clone()
        {
            var clone = (SerWorkspace)MemberwiseClone();
            clone.Windows = Windows.Select(w => (ISerWindow)((ICloneable)w).Clone()).ToList();
            clone.PrimeWindow = (ISerWindow)((ICloneable)PrimeWindow)?.Clone();
            return clone;
        }
    }
}
