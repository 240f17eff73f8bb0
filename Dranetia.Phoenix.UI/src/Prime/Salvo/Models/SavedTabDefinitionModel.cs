using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Prime.Salvo.Models {
    /// <summary> Saved tab definition model. </summary>
    public class SavedTabDefinitionModel: SavedViewDefinitionModel {
        /// <summary>   Name of the view type group header. </summary>
        private readonly string _viewTypeGroupHeaderName;

        /// <summary>   Information describing the layout. </summary>
        private ISerCellGridDefinition _layout;

        /// <summary>   The tab. </summary>
        private ISerTab _tab;

        #region Properities

        /// <summary>   Gets or sets the name of the view type group header. </summary>
        /// <value> The name of the view type group header. </value>
        public override string ViewTypeGroupHeaderName {
            // Fixed when the model is built from a definition; the default constructor leaves it
            // null.
            get { return _viewTypeGroupHeaderName; }
        }

        /// <summary>   Gets or sets information describing the layout. </summary>
        /// <value> Information describing the layout. </value>
        public ISerCellGridDefinition Layout {
            get { return _layout; }
            set {
                if(_layout != value) {
                    _layout = value;
                    RaisePropertyChanged(() => Layout);
                }
            }
        }

        /// <summary>   Gets or sets the tab. </summary>
        /// <value> The tab. </value>
        public ISerTab Tab {
            get { return _tab; }
            set {
                if(_tab != value) {
                    _tab = value;
                    RaisePropertyChanged(() => Tab);
                }
            }
        }

        /// <summary>   Gets or sets the tab definition. </summary>
        /// <value> The tab definition. </value>
        public ITabDefinitionModel TabDefinition { get; private set; }

        /// <summary>   Gets a value indicating whether this object is collaborative view. </summary>
        /// <value>
        ///   True if this object is collaborative view, false if not.
        /// </value>
        public override bool IsCollaborativeView => TabDefinition?.IsCollaborative == true;

        /// <summary>   Gets the tool tip. </summary>
        /// <value> The tool tip. </value>
        public override string Tooltip {
            get { return TabDefinition?.ToolTip; }
        }

        #endregion

        #region Constructors

        /// <summary>   Default constructor. </summary>
        /// <remarks>   Used by serialization, DON'T remove. </remarks>
        public SavedTabDefinitionModel() {
        }

        /// <summary>   Initializes a new instance of the <see cref="SavedTabDefinitionModel" /> class. </summary>
        /// <param name="tabDefinition">    The tab definition. </param>
        public SavedTabDefinitionModel(ITabDefinitionModel tabDefinition) {
            // Copies the shown fields out of the definition, but keeps the definition itself too
            // for the tooltip, the collaborative flag and opening the tab.
            Name = tabDefinition.Name;
            Layout = tabDefinition.Layout;
            Tab = tabDefinition.Tab;
            Description = tabDefinition.Description;
            ContentSummary = tabDefinition.ContentSummary;
            Owner = tabDefinition.Owner;
            TabDefinition = tabDefinition;
            // Requires tabDefinition.Tab to be non-null, or this throws.
            Id = Tab.SavedID;
            OwnerFriendlyName = Tab.OwnerFriendlyName;

            _viewTypeGroupHeaderName = tabDefinition.TabTypeGroupHeaderName;
        }

        #endregion

        #region methods

        /// <summary>   Gets tab data objects. </summary>
        /// <param name="serUser">  The ser user. </param>
        /// <param name="serSys">   The ser system. </param>
        /// <returns>   The tab data objects. </returns>
        public async Task<IList<ISerTab>> GetTabDataObjects(ISerUser serUser, ISerSystem serSys) {
            IList<ISerTab> serTabList = new List<ISerTab>();
            try {
                // The false argument is passed on unchanged to the data-object query.
                var result = await serUser.GetSerDataObjectsAsync(SerTab.CLIENT_TYPE, false);
                if(result != null && result.Items.Count > 0) {
                    foreach (SerDataObject serLocalDataObject in result.Items) {
                        // Entries without data are skipped rather than parsed.
                        if (serLocalDataObject.Data != null) {
                            var serLocalTab =
                            await Task.Run(() => { return SerTab.ParseDataObject(serLocalDataObject); });
                            serTabList.Add(serLocalTab);
                        }
                    }
                }
            } catch(Exception e) {
                Log.DebugException(e);
            }
            return serTabList;
        }

        #endregion
    }
}
