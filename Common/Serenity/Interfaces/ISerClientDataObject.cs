// Stand-in for the video management server's client SDK (Dranetia.Serenity): the client's own data stored for a user: preferences, filters, map settings (kept in Common with the tabs).
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerClientDataObject
    {
        ISerPhxUserPreferences UserPreferences { get; set; }
        /// <summary>
        /// The quick-launch buttons the user shows in the prime window.
        /// </summary>
        IList<QuickLaunchGroupType> EnabledQuickLaunchButtons { get; set; }
        IDictionary<string, ISerMapSettings> MapSettings { get; }
        ISerSavedFilter CurrentFilter { get; set; }
        IList<ISerSavedFilter> SavedFilters { get; set; }
        ISerTabListFilter TabListFilter { get; set; }
        ISerWorkspaceListFilter WorkspaceListFilter { get; set; }
        ISerAddNewTabListFilter AddNewTabListFilter { get; set; }
        bool IsFolderViewSelected { get; set; }
        IDictionary<string, FolderTagState> SourceTreeState { get; set; }
        IDictionary<string, string> SavedPluginPasswords { get; set; }
        ISerTab NewTab(ISerCellGridDefinition layout);
        ISerTab NewTab(LayoutType layoutType);
        ISerCell NewCell();
        ISerWindow NewWindow();
        ISerMapSettings NewMapSettings();
        Task<SerenityResponse> SaveAsync();
    }
}
