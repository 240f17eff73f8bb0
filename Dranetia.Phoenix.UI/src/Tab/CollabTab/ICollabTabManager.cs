/*
 * Client push manager for collaborative tabs. Register returns an IDisposable, and tab changes are
 * reported either by view model or by definition.
 */
using System;
using Dranetia.Phoenix.UI.ClientPush;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    public interface ICollabTabManager : IClientPushManager
    {
        void NotifyTabChanged(TabViewModel tabViewModel);

        void NotifyTabChanged(ITabDefinitionModel tabDefinition);

        IDisposable Register(TabViewModel tabViewModel);
    }
}
