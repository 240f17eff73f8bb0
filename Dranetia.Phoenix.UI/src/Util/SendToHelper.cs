/*
 * Turns stored tabs, or a single data source, into TabDefinitionModel objects and pushes them into
 * the saved view launcher window. A data source first becomes a one-tab, one-cell ISerTab. It is
 * then wrapped by WrapSerTabsInTabDefinitionModels like any stored tab and handed to
 * SendTabToSavedViewLauncher. Both launcher entry points catch and log every exception, so callers
 * receive no failure signal.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.UI.Prime.Salvo.Models;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Phoenix.UI.Login;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util
{
    public class SendToHelper : ISendToHelper
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ITabLayoutManager _layoutManager;
        private readonly ISecurityManager _securityManager;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly ILoginManager _loginManager;

        public SendToHelper(IGlobalWindowManager globalWindowManager, ITabLayoutManager layoutManager, ISecurityManager securityManager, IWorkspaceManager workspaceManager, IKeyboardShortcutManager keyboardShortcutManager, ILoginManager loginManager)
        {
            _globalWindowManager = globalWindowManager;
            _layoutManager = layoutManager;
            _securityManager = securityManager;
            _workspaceManager = workspaceManager;
            _keyboardShortcutManager = keyboardShortcutManager;
            _loginManager = loginManager;
        }

        /// <summary>
        /// Produces one model per input tab, in input order. Each model gets the current user and
        /// the injected managers.
        /// </summary>
        public IList<TabDefinitionModel> WrapSerTabsInTabDefinitionModels(IList<ISerTab> tabsList)
        {
            IList<TabDefinitionModel> tabDefinitionModelList = new List<TabDefinitionModel>();
            foreach (var tab in tabsList)
            {
                // The layout id is mapped to its string key for lookup. An unrecognised key falls
                // back to the four-up layout and is logged rather than skipping the tab.
                var serLayout = _layoutManager.GetLayout(tab.CurrentLayoutId.ToLayoutTypeString());

                if (serLayout == null)
                {
                    Log.Debug($"unknown layout {tab.CurrentLayoutId.ToLayoutTypeString()}");
                    serLayout = _layoutManager.FourUpLayout;
                }

                tabDefinitionModelList.Add(new TabDefinitionModel(tab, serLayout, _securityManager.SerUser, _securityManager, _workspaceManager, _keyboardShortcutManager, _loginManager));
            }

            return tabDefinitionModelList;
        }

        public TabDefinitionModel CreateTabDefinitionModelForDataSource(ISerDataSource dataSource, ISerPlaybackState playbackState = null)
        {
            // A one-by-one layout with ActiveCellIndex 0 makes the single cell added below the
            // active one.
            var serTab = new SerTab {TabType = TabType.Standard, Name = dataSource.Name, CurrentLayoutId = LayoutType.OneByOne, ActiveCellIndex = 0};
            var serCell = new SerCell()
            {
                Id = Guid.NewGuid(),
                ContentType = CellContentType.Camera,
                DataSourceID = dataSource.ID,
                SinglePlaybackState = playbackState
            };
            serTab.Cells.Add(serCell);
            IList<ISerTab> serTabs = new List<ISerTab> { serTab };
            // The list holds exactly one tab, so this returns its model.
            return WrapSerTabsInTabDefinitionModels(serTabs).FirstOrDefault();
        }

        public void SendDataSourceToSavedViewLauncher(ISerDataSource dataSource, SavedViewLauncherPosition savedViewLauncherPosition, ISerPlaybackState playbackState = null)
        {
            try
            {
                var tabDefinitionModel = CreateTabDefinitionModelForDataSource(dataSource, playbackState);
                SendTabToSavedViewLauncher(tabDefinitionModel, savedViewLauncherPosition);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        public void SendTabToSavedViewLauncher(ITabDefinitionModel tabDefinitionModel, SavedViewLauncherPosition savedViewLauncherPosition)
        {
            try
            {
                var savedTabDefInstance = new SavedTabDefinitionModel(tabDefinitionModel);
                // If the returned window is not a SavedViewLauncherWindow, or its DataContext is
                // not the expected view model, nothing is added and no error is raised.
                var savedViewLauncherInstance = _globalWindowManager.ShowSavedViewLauncherWindow(savedViewLauncherPosition) as SavedViewLauncherWindow;

                if (savedViewLauncherInstance?.DataContext is SavedViewLauncherWindowViewModel savedViewLauncherVM)
                {
                    savedViewLauncherVM.AddToSavedViewsCollectionAndMakeSelected(savedTabDefInstance);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }
    }
}
