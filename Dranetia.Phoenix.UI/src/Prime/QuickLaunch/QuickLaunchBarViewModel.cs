/*
 * Drives the quick launch bar. It holds four fixed groups, one for each QuickLaunchGroupType, and
 * keeps their IsSelected flags in step with the workspace manager's EnabledQuickLaunchButtons. It
 * reads that list at construction and again when the "workspace manager loaded" notification
 * arrives. It writes the list back when the workspace manager announces that it is saving. It also
 * manages a "pin a button" hint and closes open group popups after an item is launched from a
 * quick launch view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class QuickLaunchBarViewModel : CommonViewModelBase, IQuickLaunchViewModel
    {
        #region Constructors

        private readonly Util.IWorkspaceManager _workspaceManager;
        private readonly IMessenger _messenger;
        private bool _isQuickLaunchHintVisible;
        /// <summary>
        /// Held in memory only. A closed hint survives a later load because closing it leads the
        /// save handler to store a list, even an empty one, instead of null.
        /// </summary>
        private bool _userClosedQuickLaunchHint;

        public QuickLaunchBarViewModel(Util.IWorkspaceManager workspaceManager, IMessenger messenger)
        {
            _workspaceManager = workspaceManager;
            _messenger = messenger;

            HideQuickLaunchHintCommand = new GalaSoft.MvvmLight.Command.RelayCommand(ExecuteHideQuickLaunchHintCommand);

            // All five handlers are registered on the injected messenger with this instance as the
            // recipient.
            _messenger.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, NotificationMessageReceived);
            _messenger.Register<Util.Messages.WorkspaceManagerSavingDataObjectMessage>(this, WorkspaceManagerSavingDataObjectMessageReceived);
            _messenger.Register<ItemLaunchedMessage>(this, ItemLaunchedMessageReceived);
            _messenger.Register<QuickLaunchButtonChangedMessage>(this, QuickLaunchButtonChangedMessageReceived);
            _messenger.Register<Messages.ResetAllWarningsHintsMessage>(this, ResetAllWarningsHintsMessageReceived);
            
            // If client data is not loaded yet, the hint stays hidden here; the loaded
            // notification later runs this again.
            UpdateQuickLaunchButtons();
        }

        #endregion

        #region Item Launched

        private void ItemLaunchedMessageReceived(ItemLaunchedMessage msg)
        {
            // Only launches made by an IQuickLaunchViewModel close the popups; launches made
            // elsewhere leave any open popup alone.
            if (msg.LaunchedBy is IQuickLaunchViewModel)
            {
                foreach (var group in QuickLaunchGroups.Where(qlg => qlg.IsPopupOpen).ToList())
                {
                    group.IsPopupOpen = false;
                }
            }
        }

        #endregion

        #region Properties

        public RelayCommand HideQuickLaunchHintCommand { get; }

        /// <summary>
        /// The group set is fixed. Only each group's properties change, such as IsSelected and
        /// IsPopupOpen.
        /// </summary>
        private readonly ReadOnlyCollection<QuickLaunchGroupModel> _quickLaunchGroups = new ReadOnlyCollection<QuickLaunchGroupModel>(new List<QuickLaunchGroupModel>
        {
            new QuickLaunchGroupModel(DataTypes.Enum.QuickLaunchGroupType.TabLayouts, PhoenixStrings.TabLayoutsHeader, "CellGrid4up16x16"),
            new QuickLaunchGroupModel(DataTypes.Enum.QuickLaunchGroupType.Plugins, PhoenixStrings.ExtensionsHeader, "PuzzleFill16x16"),
            new QuickLaunchGroupModel(DataTypes.Enum.QuickLaunchGroupType.SavedTabs, PhoenixStrings.TabTypeVideoHeader, "Save16x16"),
            new QuickLaunchGroupModel(DataTypes.Enum.QuickLaunchGroupType.Workspaces, PhoenixStrings.ScreenArrangerWorkspacesTitle, "GridWksp16x16")
        });

        public ReadOnlyCollection<QuickLaunchGroupModel> QuickLaunchGroups => _quickLaunchGroups;

        #endregion

        #region Handle Workspace Events

        private void NotificationMessageReceived(GalaSoft.MvvmLight.Messaging.NotificationMessage notificationMessage)
        {
            if (notificationMessage == null)
            {
                return;
            }

            if (notificationMessage.Notification == Util.Constants.WorkspaceManagerLoadedMessage)
            {
                UpdateQuickLaunchButtons();
            }
        }

        private void UpdateQuickLaunchButtons()
        {
            // A null list means no preference has been stored yet, which differs from an empty
            // list.
            var quickLaunchButtons = _workspaceManager.EnabledQuickLaunchButtons?.ToList();

            foreach (var groupModel in QuickLaunchGroups)
            {
                // For example, a stored list of Plugins and Workspaces selects those two groups
                // and clears TabLayouts and SavedTabs. A null list clears all four.
                groupModel.IsSelected = quickLaunchButtons?.Contains(groupModel.GroupType) ?? false;
            }

            // The hint shows only if all three hold: the user has not closed it, client data is
            // loaded, and no list is stored. A stored empty list therefore keeps it hidden.
            IsQuickLaunchHintVisible = !_userClosedQuickLaunchHint && _workspaceManager.IsClientDataObjectLoaded && quickLaunchButtons == null;
        }

        #endregion

        #region Persist Preferences

        private void WorkspaceManagerSavingDataObjectMessageReceived(Util.Messages.WorkspaceManagerSavingDataObjectMessage msg)
        {
            // Writes only if the user closed the hint, a list already exists, or some group is
            // selected. An untouched first session leaves null so the hint can appear again. A
            // closed hint with nothing selected stores an empty list.
            if (_userClosedQuickLaunchHint || _workspaceManager.EnabledQuickLaunchButtons != null ||
                QuickLaunchGroups.Any(qlg => qlg.IsSelected))
            {
                _workspaceManager.EnabledQuickLaunchButtons = QuickLaunchGroups.Where(qlg => qlg.IsSelected).Select(qlg => qlg.GroupType).ToList();
            }
        }

        #region Handle Reset All Warnings Hints

        private void ResetAllWarningsHintsMessageReceived(Phoenix.UI.Messages.ResetAllWarningsHintsMessage obj)
        {
            // Does nothing while any group is selected. Otherwise it clears the stored list and
            // the closed flag and recomputes, so the hint reappears once data is loaded.
            if (!QuickLaunchGroups.Any(qlg => qlg.IsSelected))
            {
                _workspaceManager.EnabledQuickLaunchButtons = null;
                _userClosedQuickLaunchHint = false;
                UpdateQuickLaunchButtons();
            }
        }

        #endregion

        #endregion

        #region Handle Quick Launch Hint to Pin

        public bool IsQuickLaunchHintVisible
        {
            get => _isQuickLaunchHintVisible;
            set => Set(nameof(IsQuickLaunchHintVisible), ref _isQuickLaunchHintVisible, value);
        }

        private void ExecuteHideQuickLaunchHintCommand()
        {
            // The flag is set first so that later UpdateQuickLaunchButtons calls keep the hint
            // hidden.
            _userClosedQuickLaunchHint = true;
            IsQuickLaunchHintVisible = false;
        }

        private void QuickLaunchButtonChangedMessageReceived(QuickLaunchButtonChangedMessage msg)
        {
            // Selecting a group hides the hint. Deselecting one leaves the hint as it is.
            if (IsQuickLaunchHintVisible && msg.QuickLaunchGroup.IsSelected)
            {
                IsQuickLaunchHintVisible = false;
            }
        }

        #endregion
    }
}
