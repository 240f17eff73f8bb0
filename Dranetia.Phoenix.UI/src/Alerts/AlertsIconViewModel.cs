using System.Windows.Threading;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Alerts
{
    /// <summary>
    /// This controls whether the alert icon is shown, based on events permission, and rechecks it
    /// when the workspace or a tab window loads.
    /// </summary>
    public class AlertsIconViewModel : SeViewModelBase
    {
        #region Fields

        private readonly IAlertsManager     _alertsManager;
        private readonly ISecurityManager _securityManager;

        private bool                        _alertIconVisible = false;

        #endregion

        public AlertsIconViewModel(IAlertsManager alertsManager, ISecurityManager securityManager)
        {
            _alertsManager = alertsManager;
            _securityManager = securityManager;

            Messenger.Default.Register<NotificationMessage>(this, NotificationMessageReceived);
            Messenger.Default.Register<TabWindowLoaded>(this, TabWindowLoadedMessageReceived);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Unregistering stops the messenger from sending workspace and tab messages to a
            // disposed instance.
            Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Provides a way to reference the <see cref="IAlertsManager"/>.
        /// </summary>
        public IAlertsManager AlertsManager
        {
            get
            {
                return _alertsManager;
            }
        }

        /// <summary>
        /// Provides a way to get or set whether the alert icon should be displayed.
        /// </summary>
        public bool IsAlertIconVisible
        {
            get
            {
                return _alertIconVisible;
            }
            set
            {
                if (_alertIconVisible != value)
                {
                    _alertIconVisible = value;
                    NotifyPropertyChanged(nameof(IsAlertIconVisible));
                }
            }
        }

        private void NotificationMessageReceived(NotificationMessage notificationMessage)
        {
            if (notificationMessage == null)
            {
                return;
            }

            // Permission is read only once the workspace has loaded, since SerSystem may still be
            // null before that, which counts as no permission.
            if (notificationMessage.Notification == Constants.WorkspaceManagerLoadedMessage)
            {
                bool hasEventsPermission = _securityManager.SerSystem?.HasEventsPermission ?? false;
                // Do not show alert icon or alert window if service hasn't been licensed or permissions were not configured.
                if (hasEventsPermission)
                {
                    IsAlertIconVisible = true;
                }
                else
                {
                    IsAlertIconVisible = false;
                }
            }      
        }

        private void TabWindowLoadedMessageReceived(TabWindowLoaded obj)
        {
            // Each tab window that loads rechecks permission, so its icon reflects the current
            // security state.
            bool hasEventsPermission = _securityManager.SerSystem?.HasEventsPermission ?? false;
            // Do not show alert icon or alert window if service hasn't been licensed or permissions were not configured.
            if (hasEventsPermission)
            {
                IsAlertIconVisible = true;
            }
            else
            {
                IsAlertIconVisible = false;
            }
        }
    }
}
