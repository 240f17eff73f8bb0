/*
 * Bridges collaborative tab edits between this client and the push channel. Incoming tab-update
 * push events become tab definition models and are broadcast as CollabTabChangedMessage through
 * the messenger, where change processors pick them up. Outgoing edits enter a subject through
 * NotifyTabChanged. Each Register call subscribes one tab instance, throttles its edits and
 * publishes the latest one. Publishing from a view model needs a permission looked up after the
 * workspace-loaded notification; without it, the user is offered a private copy instead.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Interfaces.User;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.ClientPush;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    public class CollabTabManager : ClientPushManager, ICollabTabManager
    {
        private readonly IMessenger _messenger;
        private readonly IDispatcher _dispatcher;
        private readonly ISubject<TabViewModel> _tabChangedSubject;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Prevents stacking confirmation dialogs while throttled publishes keep arriving. Either
        /// dialog button resets it.
        /// </summary>
        private bool _isSaveLocalDialogOpen;

        private readonly TimeSpan _sendThrottleTimeSpan = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// False until the permission lookup after workspace load succeeds; a failed lookup leaves
        /// it false.
        /// </summary>
        private bool _userHasSavePermission;

        public CollabTabManager(IClientPushEventPublisher eventPublisher, IWorkspaceManager workspaceManager, ISecurityManager securityManager, IMessenger messenger, IGlobalWindowManager globalWindowManager, IDispatcher dispatcher, IKeyboardShortcutManager keyboardShortcutManager, ILoginManager loginManager) : base(eventPublisher, workspaceManager, securityManager)
        {
            _tabChangedSubject = new Subject<TabViewModel>();

            _messenger = messenger;
            _dispatcher = dispatcher;
            _globalWindowManager = globalWindowManager;
            _keyboardShortcutManager = keyboardShortcutManager;
            _loginManager = loginManager;

            _messenger.Register<NotificationMessage>(this, ReceiveNotificationMessasge);
        }

        public override Task<bool> HandleClientPushEvent(ISerEvent evnt)
        {
            // Returns false for anything that is not a decodable tab update, and true once the
            // message has been sent.
            if (!evnt.IsClientPushEvent())
            {
                return Task.FromResult(false);
            }

            if (!evnt.TryGetPayloadDataType(out var dataType) || dataType != DataType.TabUpdate)
            {
                // client push event is for something else, ack and ignore
                return Task.FromResult(false);
            }

            if (!evnt.TryGetTabUpdateData(out var tabUpdateData))
            {
                return Task.FromResult(false);
            }

            var newTab = new TabDefinitionModel(tabUpdateData.Tab, tabUpdateData.CellGridDefinition, WorkspaceManager.CurrentUser, SecurityManager, WorkspaceManager, _keyboardShortcutManager, _loginManager);

            Log.Debug("Received collabtab event.");

            // The originator instance id travels with the message so that the processor of the
            // publishing instance can skip its own update.
            var msg = new CollabTabChangedMessage(tabUpdateData.OriginatorTabInstanceId, newTab);
            _messenger.Send(msg);

            return Task.FromResult(true);
        }

        public IDisposable Register(TabViewModel tabViewModel)
        {
            var tabInstanceId = tabViewModel.TabDefinition.TabInstanceId;

            // Filters by the instance id captured at registration. Throttle emits only after 250
            // ms with no newer edit: edits at 0, 100 and 200 ms give one publish at about 450 ms.
            // Disposing the returned subscription stops publishing for that tab.
            return _tabChangedSubject
                .ObserveOn(ThreadPoolScheduler.Instance)
                .Where(tabVM => tabVM.TabDefinition.TabInstanceId == tabInstanceId)
                .Throttle(_sendThrottleTimeSpan)
                .Subscribe(tab =>
                {
                    // Publishes the registered view model rather than the emitted one, which the
                    // filter guarantees shares its instance id. This runs on a thread pool thread.
                    PublishUpdate(tabViewModel);
                });
        }

        public void NotifyTabChanged(ITabDefinitionModel tabDefinition)
        {
            if (tabDefinition == null)
            {
                return;
            }

            // This overload publishes immediately, with no throttling and no permission check.
            PublishUpdate(tabDefinition);
        }

        public void NotifyTabChanged(TabViewModel tabViewModel)
        {
            if (tabViewModel?.TabDefinition == null)
            {
                return;
            }

            // Only subscriptions created by Register publish this edit; without one, nothing is
            // sent.
            _tabChangedSubject.OnNext(tabViewModel);
        }

        private Task PublishUpdate(TabViewModel tabViewModel)
        {
            if (!_userHasSavePermission)
            {
                ShowSaveLocalTabOption(tabViewModel);
                return Task.FromResult(false);
            }

            // The workspace update is started without being awaited, and the push publish follows
            // right away.
            WorkspaceManager.UpdateCollabTabAsync(tabViewModel);

            return PublishUpdate(tabViewModel.TabDefinition);
        }

        private Task PublishUpdate(ITabDefinitionModel tabDefinition)
        {
            // OriginatorsName is null when there is no current user.
            var update = new SerTabUpdate()
            {
                TabId = tabDefinition.TabID,
                OriginatorTabInstanceId = tabDefinition.TabInstanceId,
                OriginatorsName = SecurityManager.SerUser?.Name,
                Tab = tabDefinition.Tab,
                CellGridDefinition = tabDefinition.Layout
            };

            Log.Debug($"CollabTab update published for {tabDefinition.Name}/{tabDefinition.TabID}");

            return EventPublisher.Publish(update, DataType.TabUpdate);
        }

        /// <summary>
        /// Declared async void, so the catch below keeps a failed lookup to a log entry.
        /// </summary>
        private async void ReceiveNotificationMessasge(NotificationMessage msg)
        {
            if (msg.Notification != Constants.WorkspaceManagerLoadedMessage)
            {
                return;
            }

            try
            {
                _userHasSavePermission = await Repository.HasCollabTabPermission();
            }
            catch (Exception ex)
            {
                Log.Debug($"CollabTab permission lookup failed: {ex}");
            }
        }

        public void ShowSaveLocalTabOption(TabViewModel tabViewModel)
        {
            if (_isSaveLocalDialogOpen)
            {
                return;
            }

            _isSaveLocalDialogOpen = true;

            var confirmViewModel = new ConfirmationDialogViewModel(
                PhoenixStrings.CollabTabSavePrivateCopyDialogTitle,
                PhoenixStrings.CollabTabSavePrivateCopyDialogText,
                DialogButtonModel.CreateCustomButton(PhoenixStrings.YesButtonContent, new RelayCommand(() =>
                {
                    // Save-as is started without being awaited, and the flag is cleared
                    // immediately after.
                    tabViewModel.ExecuteTabSaveAsCommand().RunAsync();
                    _isSaveLocalDialogOpen = false;
                })),
                new DialogButtonCancel(PhoenixStrings.CancelButton, new RelayCommand(() =>
                {
                    _isSaveLocalDialogOpen = false;
                })));

            // Shown through the dispatcher because this method can be reached from the thread pool
            // scheduler used in Register.
            _dispatcher.InvokeAsync(() =>
            {
                _globalWindowManager.ShowConfirmationDialog(confirmViewModel);
            }, DispatcherPriority.Normal);
        }
    }
}
