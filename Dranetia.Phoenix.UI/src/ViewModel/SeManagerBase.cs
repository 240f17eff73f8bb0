/*
 * Base for managers that follow login state. The constructor subscribes to login and logoff
 * messages on the injected messenger, or on the default messenger when none is given. After login,
 * the instance registers with one static MessageAggregator, shared by every SeManagerBase and
 * built over the default messenger with a one-second delay, which hands
 * SystemConnectionChangedMessage items to SystemConnectionsChanged as a list. Logoff unregisters
 * it.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.Shared.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.ViewModel
{
    public abstract class SeManagerBase : Common.ViewModel.SeObservableObject
    {
        private readonly ISecurityManager _securityManager;
        private static readonly MessageAggregator<SystemConnectionChangedMessage> MESSAGE_AGGREGATOR;

        static SeManagerBase()
        {
            var delay = TimeSpan.FromSeconds(1);
            MESSAGE_AGGREGATOR = new MessageAggregator<SystemConnectionChangedMessage>(GalaSoft.MvvmLight.Messaging.Messenger.Default, delay);
        }

        protected SeManagerBase(ISecurityManager securityManager, IMessenger messenger = null)
        {
            _securityManager = securityManager;

            if (messenger == null)
            {
                messenger = GalaSoft.MvvmLight.Messaging.Messenger.Default;
            }

            Messenger = messenger;
            Messenger.Register<UserLoginMessage>(this, OnUserLoggedIn);
            Messenger.Register<UserLogoffMessage>(this, OnUserLoggedOff);
        }

        protected virtual void OnUserLoggedIn(UserLoginMessage msg)
        {
            MESSAGE_AGGREGATOR.Register(this, SystemConnectionsChanged);
        }

        protected virtual void OnUserLoggedOff(UserLogoffMessage msg)
        {
            MESSAGE_AGGREGATOR.Unregister(this);
        }

        /// <summary>
        /// Completes at once by default; override it to handle connection changes.
        /// </summary>
        protected virtual Task SystemConnectionsChanged(IList<SystemConnectionChangedMessage> msgs)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Forwards to the security manager's repository on every read.
        /// </summary>
        public virtual ISerRepository Repository
        {
            get
            {
                return _securityManager.Repository;
            }
        }

        protected IMessenger Messenger { get; set; }
    }
}
