// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stored workspace: its windows and tabs.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerWorkspace : ICloneable
    {
        Guid Id { get; set; }
        Guid SavedFromId { get; set; }
        string Name { get; set; }
        string Owner { get; set; }
        string OwnerFriendlyName { get; }
        ISerUser User { get; }
        string KeyboardShortcut { get; set; }
        int WorkspacePresetIndex { get; set; }
        DateTime ModifiedDate { get; set; }
        bool IsDirty { get; set; }
        bool IsExplicitlySaved { get; set; }
        bool LastLoaded { get; set; }
        Guid ActiveWindowId { get; set; }
        /// <summary>
        /// PrimeWindow is held apart from Windows; ActiveWindowId refers to a window by its Id.
        /// </summary>
        ISerWindow PrimeWindow { get; set; }
        /// <summary>
        /// Windows is a settable List, unlike ISerTab.Cells.
        /// </summary>
        List<ISerWindow> Windows { get; set; }
        SerDataObject SerDataObject { get; set; }
        void StoreWorkspaceTabSettings();
        void StoreWorkspaceTabSettings(string userName);
        void RemoveWorkspaceTabSettings();
        void ApplyStoredSettingsToTabs();
    }
}
