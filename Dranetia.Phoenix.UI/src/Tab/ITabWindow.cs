/*
 * A window that hosts tabs. It exposes its dockable content, its loaded and visible state and its
 * screen, can be activated with a bool result or closed, and selects a given tab view model.
 * AddTab builds a tab from data sources and a layout, with an optional playback state, and returns
 * the new tab view model.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Tab
{
    public interface ITabWindow
    {
        ContentControl DockableWindowContent { get; }

        bool IsLoaded { get; }

        bool IsVisible { get; }

        bool Activate();

        ScreenWrapper GetScreen();

        TabViewModelBase AddTab(IList<ISerDataSource> serDataSources, ISerCellGridDefinition layout, 
            TabCellsPlaybackState playbackState = null);

        void SetSelectedTabViewModel(TabViewModelBase tvm);

        void CloseWindow();
    }
}
