/*
 * Exposes the list of new tab layouts and forwards the tab list's mouse, drag-feedback and launch
 * commands to a TabDefinitionViewModelHelper. The constructor stores its managers, subscribes to
 * the workspace-manager reload message, builds the helper and fills Layouts from the layout
 * manager. Each reload replaces Layouts with a fresh ObservableCollection instead of editing the
 * existing one, so the view sees a single property change rather than item-level changes.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class TabLayoutsViewModel : SeViewModelBase
    {
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ITabLayoutManager _layoutManager;
        private readonly ISecurityManager _securityManager;
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly ILoginManager _loginManager;
        private readonly TabDefinitionViewModelHelper _tabDefinitionViewModelHelper;

        public TabLayoutsViewModel(IWorkspaceManager workspaceManager, ITabLayoutManager layoutManager, ISecurityManager securityManager, IKeyboardShortcutManager keyboardShortcutManager, ILoginManager loginManager, IDragDropManager dragDropManager)
        {
            _workspaceManager = workspaceManager;
            _layoutManager = layoutManager;
            _securityManager = securityManager;
            _keyboardShortcutManager = keyboardShortcutManager;
            _loginManager = loginManager;

            // Each WorkspaceManagerReLoadedMessage sent on the default messenger rebuilds Layouts
            // through the handler below.
            Messenger.Default.Register<WorkspaceManagerReLoadedMessage>(this, ReceiveWorkspaceManagerReloadedMessage);

            // The helper receives this view model plus the workspace and drag-drop managers. Every
            // tab list command property below returns the helper's instance, so the helper must
            // exist before any of those getters is read.
            _tabDefinitionViewModelHelper = new TabDefinitionViewModelHelper(this, workspaceManager, dragDropManager);

            PopulateLayouts();
        }

        /// <summary>
        /// These expression-bodied getters return the helper's existing commands and create nothing
        /// here.
        /// </summary>
        public RelayCommand<MouseEventArgs> TabListMouseMoveCommand => _tabDefinitionViewModelHelper.TabListMouseMoveCommand;
        
        public RelayCommand<MouseEventArgs> TabListPreviewMouseLeftButtonDownCommand => _tabDefinitionViewModelHelper.TabListPreviewMouseLeftButtonDownCommand;
        
        public RelayCommand<GiveFeedbackEventArgs> TabListGiveFeedbackCommand => _tabDefinitionViewModelHelper.TabListGiveFeedbackCommand;
        
        public RelayCommand<QueryContinueDragEventArgs> TabListQueryContinueDragCommand => _tabDefinitionViewModelHelper.TabListQueryContinueDragCommand;
        
        public RelayCommand<MouseEventArgs> TabListPreviewMouseDblClkCommand => _tabDefinitionViewModelHelper.TabListPreviewMouseDblClkCommand;
        
        public RelayCommand<MouseEventArgs> TabListPreviewMouseLeftButtonUpCommand => _tabDefinitionViewModelHelper.TabListPreviewMouseLeftButtonUpCommand;
        
        public RelayCommand<TabDefinitionModel> LaunchTabCommand => _tabDefinitionViewModelHelper.LaunchTabCommand;

        public IList<TabDefinitionModel> Layouts
        {
            get => _layouts;
            // The private setter goes through Set, so bound views are notified when the whole list
            // is replaced.
            private set => Set(ref _layouts, value);
        }

        private void PopulateLayouts()
        {
            // The collection is built from the manager's list at this moment, so later changes to
            // that source are not seen until the next reload.
            Layouts = new ObservableCollection<TabDefinitionModel>(_layoutManager.GetNewTabDefinitionsList());
        }

        private IList<TabDefinitionModel> _layouts;

        private void ReceiveWorkspaceManagerReloadedMessage(WorkspaceManagerReLoadedMessage obj)
        {
            PopulateLayouts();
        }
    }
}
