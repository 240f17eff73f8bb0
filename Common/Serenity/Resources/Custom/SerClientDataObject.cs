// Stand-in for the video management server's client SDK (Dranetia.Serenity): the client's own data for a user (preferences, filters, map settings), stored as one client data object.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerClientDataObject : ISerClientDataObject
    {
        [JsonIgnore]
        private SerDataObject _dataObject;

        [JsonConstructor]
        private SerClientDataObject()
        {
        }

        public SerClientDataObject(SerDataObject dataObject, Guid clientId)
        {
            _dataObject = dataObject;
            ClientId = clientId;
        }

        public Guid ClientId { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerPhxUserPreferences>))]
        public ISerPhxUserPreferences UserPreferences { get; set; } = new SerPhxUserPreferences();
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerMapSettings>))]
        public IDictionary<string, ISerMapSettings> MapSettings { get; set; } = new Dictionary<string, ISerMapSettings>();
        [JsonConverter(typeof(ConcreteConverter<SerSavedFilter>))]
        public ISerSavedFilter CurrentFilter { get; set; }
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerSavedFilter>))]
        public IList<ISerSavedFilter> SavedFilters { get; set; } = new List<ISerSavedFilter>();
        [JsonConverter(typeof(ConcreteConverter<SerTabListFilter>))]
        public ISerTabListFilter TabListFilter { get; set; } = new SerTabListFilter();
        [JsonConverter(typeof(ConcreteConverter<SerWorkspaceListFilter>))]
        public ISerWorkspaceListFilter WorkspaceListFilter { get; set; } = new SerWorkspaceListFilter();
        [JsonConverter(typeof(ConcreteConverter<SerAddNewTabListFilter>))]
        public ISerAddNewTabListFilter AddNewTabListFilter { get; set; } = new SerAddNewTabListFilter();
        public bool IsFolderViewSelected { get; set; }
        public IDictionary<string, FolderTagState> SourceTreeState { get; set; } = new Dictionary<string, FolderTagState>();
        public IDictionary<string, string> SavedPluginPasswords { get; set; } = new Dictionary<string, string>();
        public IList<Dranetia.Phoenix.DataTypes.Enum.QuickLaunchGroupType> EnabledQuickLaunchButtons { get; set; } = new List<Dranetia.Phoenix.DataTypes.Enum.QuickLaunchGroupType>();

        /// <summary>
        /// The client data object stored in a data object, tied to it for saving.
        /// </summary>
        public static SerClientDataObject Parse(SerDataObject dataObject)
        {
            var parsed = string.IsNullOrEmpty(dataObject?.Data) ? null : JsonConvert.DeserializeObject<SerClientDataObject>(dataObject.Data);
            parsed = parsed ?? new SerClientDataObject();
            parsed._dataObject = dataObject;
            return parsed;
        }

        /// <summary>
        /// A new blank tab for the layout; the caller adds its cells.
        /// </summary>
        public ISerTab NewTab(ISerCellGridDefinition layout)
        {
            return new SerTab { Owner = _dataObject?.Owner, ModifiedDate = DateTime.Now };
        }

        public ISerTab NewTab(LayoutType layoutType)
        {
            var tab = (SerTab)NewTab((ISerCellGridDefinition)null);
            tab.CurrentLayoutId = layoutType;
            return tab;
        }

        public ISerCell NewCell() => new SerCell { Id = Guid.NewGuid(), ContentType = CellContentType.Empty };

        public ISerWindow NewWindow() => new SerWindow();

        public ISerMapSettings NewMapSettings() => new SerMapSettings();

        /// <summary>
        /// Writes this object into its data object and saves that on the system.
        /// </summary>
        public Task<SerenityResponse> SaveAsync()
        {
            if (_dataObject == null)
            {
                return Task.FromResult(new SerenityResponse(false, "No data object to save into", null));
            }
            _dataObject.Data = JsonConvert.SerializeObject(this);
            return _dataObject.SaveAsync();
        }
    }
}
